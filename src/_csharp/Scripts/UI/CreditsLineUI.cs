using UnityEngine;
using UnityEngine.UI;

//<summary>
//Line of text to show into the credits
//</summary>
public class CreditsLineUI : MonoBehaviour {
	public RectTransform rect = null;					// Rect
	/// <summary>
	/// text[0] receives valueA. COL_2 lines also need text[1] for valueB.
	/// </summary>
	public Text[] text = null;                // UIs texts
}
