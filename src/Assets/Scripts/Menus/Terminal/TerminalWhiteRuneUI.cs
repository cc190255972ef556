/*
 * Shows the large sprite of a rune definition; the element is hidden after Init until Show is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TerminalWhiteRuneUI : MonoBehaviour
{
    public Image runeImg;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Show(RuneDefinition runeDefinition)
    {
        runeImg.sprite = runeDefinition.largeRune;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
