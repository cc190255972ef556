/*
 * Status marker for one terminal definition; Display shows it only when that terminal has reached
 * its end.
 */
using UnityEngine;




public class TerminalStatusLinkUI : MonoBehaviour
{
	//INSPECTOR
	public TerminalDefinition terminalDef;

	//INIT
	public void Init()
	{
		this.gameObject.SetActive(false);
	}

	//DISPLAY
	public void Display()
	{
		this.gameObject.SetActive(this.terminalDef.IsEnd());
	}

	//SELECTION
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
