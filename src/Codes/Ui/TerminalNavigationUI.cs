/*
 * Runs the terminal's tab bar: the terminal number sprite, the travel, status and link tab
 * buttons, and the gamepad previous and next hints. Resume sets the number and leaves the bar
 * hidden with every tab unselected. Display opens the bar with the status tab selected, or forces
 * each tab out of its hover state when hiding. SelectOnglet selects the one tab matching the
 * requested type, and Loop updates the buttons and hints each frame while the bar is shown.
 */
using UnityEngine;
using UnityEngine.UI;




public class TerminalNavigationUI : MonoBehaviour
{
	//INSPECTOR
	public GameObject				numeroRoot;
	public Image					numeroImg;
	public Sprite[]					numeroSprites;

	public TerminalOngletButtonUI	travelButton;
	public TerminalOngletButtonUI	statusButton;
	public TerminalOngletButtonUI	linkButton;

	public Image					prevMenu;
	public Sprite[]					prevMenuSprites;
	public Image					nextMenu;
	public Sprite[]					nextMenuSprites;
	public GameObject				ongletPadPrevMask;
	public GameObject				ongletPadNextMask;

	//ATTRIBUTES
	bool							selected;


	//INIT
	public void Init()
	{
		this.selected = false;

		this.travelButton.Init();
		this.statusButton.Init();
		this.linkButton.Init();

		this.gameObject.SetActive(false);
		this.numeroRoot.SetActive(true);
		this.ongletPadPrevMask.gameObject.SetActive(false);
		this.ongletPadNextMask.gameObject.SetActive(false);
	}
	
	public void Resume(int terminalNumero)
	{
		this.selected = false;

		// terminalNumero indexes numeroSprites directly, so the array needs one sprite per
		// terminal number.
		this.numeroImg.sprite = this.numeroSprites[terminalNumero];

		this.travelButton.Resume(false);

		this.statusButton.Resume(false);

		this.linkButton.gameObject.SetActive(true);
		this.linkButton.Resume(false);

		this.gameObject.SetActive(this.selected);
		this.numeroRoot.SetActive(true);
	}

	public void Display(bool newSelected)
	{
		this.selected = newSelected;
		this.gameObject.SetActive(this.selected);

		if(this.selected)
		{
			this.travelButton.Resume(false);
			// newSelected is true in this branch, so opening the bar always selects the status
			// tab.
			this.statusButton.Resume(newSelected);
			this.linkButton.Resume(false);
		}
		else
		{
			this.travelButton.ForceExit();
			this.statusButton.ForceExit();
			this.linkButton.ForceExit();
		}
		this.numeroRoot.SetActive(true);

		this.RefreshPrevNext();
	}


	//LOOP
	public void Loop()
	{
		if(this.selected)
		{
			this.travelButton.Loop();
			this.statusButton.Loop();
			this.linkButton.Loop();
			
			this.RefreshPrevNext();
		}
	}

	void RefreshPrevNext()
	{
		GameController controller = GameController.GetInstance();
		InputsController inputsController = controller.GetInputsController();
		InputsController.ControllerType controllerType = inputsController.GetControllerType();
		// Any controller type other than KEYBOARD counts as a pad. The type's enum value indexes
		// both sprite arrays, which need an entry for every type.
		bool isPad = controllerType != InputsController.ControllerType.KEYBOARD;
		this.prevMenu.enabled = isPad;
		this.prevMenu.sprite = this.prevMenuSprites[(int)controllerType];
		this.nextMenu.enabled = isPad;
		this.nextMenu.sprite = this.nextMenuSprites[(int)controllerType];
		// On a pad, the previous mask shows while the travel tab is selected and the next mask
		// while the link tab is selected.
		this.ongletPadPrevMask.gameObject.SetActive(isPad && this.travelButton.IsSelected());
		this.ongletPadNextMask.gameObject.SetActive(isPad && this.linkButton.IsSelected());
	}


	//SELECTION
	public void SelectOnglet(TerminalUI.TerminalOngletType newType)
	{
		// Ignored while the bar is hidden.
		if(this.selected)
		{
			this.travelButton.Resume(newType == TerminalUI.TerminalOngletType.TRAVEL);
			this.statusButton.Resume(newType == TerminalUI.TerminalOngletType.STATUS);
			this.linkButton.Resume(newType == TerminalUI.TerminalOngletType.LINK);
		}
	}
}
