/*
 * Travel tab of the terminal. It owns the travel buttons, the specialist door markers and a
 * UIBrowser for gamepad navigation, built on first use. Resume marks the button whose index equals
 * the current terminal number, hides the tab, and moves the browser cursor to that button if the
 * browser already exists.
 */
using UnityEngine;



public class TerminalTravelUI : MonoBehaviour
{
	//INSPECTOR
	public TerminalTravelButtonUI[]			travelButtons;
	public TerminalTravelSpecialistDoorUI[]	travelSpecialistDoors;

	//ATTRIBUTES
	bool									selected;
	UIBrowser								browser;
	/// <summary>
	/// Current terminal number, which is also the index of its own button in travelButtons.
	/// </summary>
	int										terminalNumero;

	

	//INIT
	public void Init()
	{
		this.selected = false;

		foreach(TerminalTravelButtonUI button in this.travelButtons)
			button.Init();

		this.gameObject.SetActive(false);

		this.browser = null;
	}
	
	public void Resume(int newTerminalNumero)
	{
		this.terminalNumero = newTerminalNumero;

		for(int i=0;i<this.travelButtons.Length;i++)
			this.travelButtons[i].Resume(this.terminalNumero == i);

		this.Display(false);

		this.ResetBrowserPosition();
	}


	//DISPLAY
	public void Display(bool newSelected)
	{
		this.selected = newSelected;
		this.gameObject.SetActive(this.selected);

		// Buttons and doors are refreshed on hide as well as on show.
		foreach(TerminalTravelButtonUI travelButton in this.travelButtons)
			travelButton.Display();
		foreach(TerminalTravelSpecialistDoorUI terminalTravelSpecialistDoor in this.travelSpecialistDoors)
			terminalTravelSpecialistDoor.Display();
	}


	//SELECTION
	public bool IsSelected()
	{
		return this.selected;
	}


	//LOOP
	public void Loop()
	{
		if(this.selected)
		{
			foreach(TerminalTravelButtonUI button in this.travelButtons)
				button.Loop();
		}
	}


	//BROWSER
	public AbstractUIBrowser GetBrowser()
	{
		if(this.browser == null)
		{
			// Six rows of two cells, top row first: buttons 9 and 8 each fill both cells of their
			// row, then come pairs 6-7, 4-5, 2-3 and 0-1. This needs at least ten travel buttons.
			this.browser = new UIBrowser(this.GetInstanceID(),
				new OverableUI[6][]{
					new OverableUI[2]{travelButtons[9], travelButtons[9]},
					new OverableUI[2]{travelButtons[8], travelButtons[8]},
					new OverableUI[2]{travelButtons[6], travelButtons[7]},
					new OverableUI[2]{travelButtons[4], travelButtons[5]},
					new OverableUI[2]{travelButtons[2], travelButtons[3]},
					new OverableUI[2]{travelButtons[0], travelButtons[1]}
				},0,0);
			this.ResetBrowserPosition();
		}
		
		return this.browser;
	}
	void ResetBrowserPosition()
	{
        // Before GetBrowser builds the browser there is nothing to move; GetBrowser calls this
        // right after building it.
        if(this.browser == null)
        {
            return;
        }

		// Reading the arguments as row then column, each case picks the cell holding the current
		// terminal's button. Terminal n from 0 to 7 maps to row 5 - n / 2 and column n % 2, so
		// terminal 5 gives (3, 1), which is travelButtons[5]. Terminals 8 and 9 use column 0 of
		// rows 1 and 0, and any other number leaves the position unchanged.
		switch(this.terminalNumero)
		{
			case 0:
				this.browser.ResetPosition(5, 0);
				break;
			case 1:
				this.browser.ResetPosition(5, 1);
				break;
			case 2:
				this.browser.ResetPosition(4, 0);
				break;
			case 3:
				this.browser.ResetPosition(4, 1);
				break;
			case 4:
				this.browser.ResetPosition(3, 0);
				break;
			case 5:
				this.browser.ResetPosition(3, 1);
				break;
			case 6:
				this.browser.ResetPosition(2, 0);
				break;
			case 7:
				this.browser.ResetPosition(2, 1);
				break;
			case 8:
				this.browser.ResetPosition(1, 0);
				break;
			case 9:
				this.browser.ResetPosition(0, 0);
				break;
		}
	}
}
