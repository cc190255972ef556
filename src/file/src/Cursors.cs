using UnityEngine;
using UnityEngine.UI;

public class Cursors : MonoBehaviour
{
    public Image cursorImage;
    // One sprite for each InteractiveCursorType, in its order
    public Sprite[] cursorSprites;

    public void SetCursor(InteractiveCursorType cursorType)
    {
        cursorImage.enabled = cursorType != InteractiveCursorType.NONE;
        cursorImage.sprite = cursorSprites[(int)cursorType];
    }
}
