/*
 * A tab button in the terminal's tab bar, built on RollButtonUI. It switches between its selected
 * and unselected sprites. Clicking an unselected tab while the journal is closed and the cursor
 * shows plays a sound and asks the terminal UI to switch to this button's newType. A selected tab
 * reports itself as not displayed, so it takes no clicks.
 */
using UnityEngine;
using UnityEngine.UI;




public class TerminalOngletButtonUI : RollButtonUI
{
	//INSPECTOR
	public Image					buttonImg;
	public Sprite					selectedSprite;
	public Sprite					unSelectedSprite;
	public TerminalUI.TerminalOngletType	newType;

	//ATTRIBUTES
	bool							selected;

	

	//INIT
	public void Init()
	{
		this.gameObject.SetActive(true);

		this.selected = false;
		this.buttonImg.sprite = this.unSelectedSprite;

		this.InitRoll();
	}


	//LOOP
	public void Loop()
	{
		this.LoopRoll();
	}
	

	//CLIC
	public void Resume(bool newSelected)
	{
		this.selected = newSelected;
		if(this.selected)
		{
			this.buttonImg.sprite = this.selectedSprite;
		}
		else
		{
			this.buttonImg.sprite = this.unSelectedSprite;
		}
		// Hides the hover highlight and clears isOver, so a tab changed from code does not keep a
		// stale hover state.
		over.gameObject.SetActive(false);
		this.isOver = false;
	}
	public override void CheckClick()
	{
		GameController controller = GameController.GetInstance();
		InputsController inputsController = controller.GetInputsController();
		if(this.selected == false &&
			controller.GetJournal().IsClosed() &&
			!inputsController.IsCursorOff() &&
			inputsController.OnUiClic())
		{
			controller.PlayGlobalSound("Play_generic_valid", false);
			
			controller.GetUIController().GetTerminalUI().SelectOnglet(this.newType);
		}
	}

	public override bool IsDisplayed()
	{
		GameController controller = GameController.GetInstance();
		return !this.selected && controller.GetJournal().IsClosed();
	}


	//CUROS
	public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.BUTTON;
	}


	//RUNE TIP
	public override AbstractRuneTip GetRuneTip()
	{
		return null;
	}


	//OVER
	public override bool CanOver()
	{
		InputsController inputsController = GameController.GetInstance().GetInputsController();
		// No hover while something is being dragged.
		return !inputsController.IsDragging();
	}


	//SELECTION
	public bool IsSelected()
	{
		return this.selected;
	}


	//CURSOR
	public override bool ForceCusorOn()
	{
		return false;
	}


	//SOUNDS
	public override string GetOverSoundEvent()
	{
		return "Play_generic_hover";
	}


	//TOOLTIP
	public override bool DisplayToolTip()
	{
		return false;
	}
}
