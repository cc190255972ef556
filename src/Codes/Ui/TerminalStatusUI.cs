/*
 * Status tab of the terminal, which groups the per-terminal link markers and the prism animation.
 */
using UnityEngine;




public class TerminalStatusUI : MonoBehaviour
{
	//INSPECTOR
	public TerminalStatusPrismeUI prisme;
	public TerminalStatusLinkUI[] links;


	//ATTRIBUTES
	bool	selected;


	//INIT
	public void Init()
	{
		this.selected = false;
		this.gameObject.SetActive(false);

		foreach(TerminalStatusLinkUI link in this.links)
			link.Init();

		this.prisme.Init();
	}
	
	public void Resume()
	{
		this.Display(false);
	}

	public void Display(bool newSelected)
	{
		this.selected = newSelected;
		this.gameObject.SetActive(this.selected);

		if(this.selected)
		{
			foreach(TerminalStatusLinkUI link in this.links)
				link.Display();
		}
		// Runs on both show and hide, so each redisplay stops any running prism animation and
		// drops its pending popup.
		this.prisme.Resume();
	}

	public void LaunchLinkAnimation(TerminalDefinition terminalDef)
	{
		// A link animation launched from here always asks for the popup at its end.
		this.prisme.LaunchLinkAnimation(terminalDef.linkTriggerName, true);
	}


	//SELECTION
	public bool IsSelected()
	{
		return this.selected;
	}


	//LOOP
	public void Loop()
	{
	}

	//ANIMATION
	public bool IsOnAnimation()
	{
		return this.prisme.IsOnAnimation();
	}
}
