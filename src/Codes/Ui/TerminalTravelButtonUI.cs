/*
 * A travel destination button on the terminal's travel tab, tied to one target terminal
 * definition. Resume records whether the button stands for the current terminal. It shows the
 * button only when it is current or its target has been found, and uses the hidden sprite
 * otherwise. Display adds the linked markers from the target's found and end state. Clicking a
 * shown button either leaves the current spot or teleports the player to the target's portal.
 */
using UnityEngine;
using UnityEngine.UI;




public class TerminalTravelButtonUI : RollButtonUI
{
	//INSPECTOR
	public Image					buttonImg;
	public Sprite					selectedSprite;
	public Sprite					unSelectedSprite;
	public Sprite					hiddenSprite;
	public TerminalDefinition		terminalTarget;
	public Image					here;
	public Image					linkedOff;
	public Image					linkedOn;
	
	//ATTRIBUTES
	bool							selected;
	bool							displayed;

	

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
		if(this.gameObject.activeSelf)
		{
			this.LoopRoll();
		}
	}
	

	//CLIC
	public void Resume(bool newSelected)
	{
		this.selected = newSelected;
		// Even the current terminal's button uses the unselected sprite; selectedSprite is set
		// only when a travel click happens.
		if(this.selected || this.terminalTarget.IsFound())
		{
			this.buttonImg.sprite = this.unSelectedSprite;
			displayed = true;
		}
		else
		{
			this.buttonImg.sprite = this.hiddenSprite;
			displayed = false;
		}

		this.here.gameObject.SetActive(this.selected);

		this.Display();
	}

	public void Display()
	{
		if(this.linkedOff != null && this.linkedOn != null)
		{
			// Found and ended shows linkedOn, found but not ended shows linkedOff, and not found
			// shows neither. This is skipped when either image is unassigned.
			if(this.terminalTarget.IsFound())
			{
				if(this.terminalTarget.IsEnd())
				{
					this.linkedOff.gameObject.SetActive(false);
					this.linkedOn.gameObject.SetActive(true);
				}
				else
				{
					this.linkedOff.gameObject.SetActive(true);
					this.linkedOn.gameObject.SetActive(false);
				}
			}
			else
			{
				this.linkedOff.gameObject.SetActive(false);
				this.linkedOn.gameObject.SetActive(false);
			}
		}

		// Only displayed buttons get their roll state reset.
		if(displayed)
			this.InitRoll();
	}

	public override void CheckClick()
	{
		GameController controller = GameController.GetInstance();
		InputsController inputsController = controller.GetInputsController();
		if(this.displayed &&
			controller.GetJournal().IsClosed() &&
			!inputsController.IsCursorOff() &&
			inputsController.OnUiClic())
		{
			HumanoidMove humanoid = controller.GetPlayerController().GetHumanoid();
			// Clicking the current terminal's button, or any button on a demo platform, makes the
			// humanoid quit its current spot instead of travelling.
			if(this.selected || controller.GetPlateformController().IsDemo())
			{
				humanoid.GetCurrentSpot().Quit(humanoid);
			}
			else
			{
				controller.PlayGlobalSound("Play_generic_valid", false);
				
				this.buttonImg.sprite = this.selectedSprite;
				// Travel goes through a TeleportationSpot built from the agent position, the
				// target's portal and the terminal interactive now in use.
				humanoid.ChangeSpot(new TeleportationSpot(humanoid.GetAgentPosition(), this.terminalTarget.portal, controller.GetUIController().GetTerminalUI().GetTerminalInteractive()), false, true, false);
			}
		}
	}

	public override bool IsDisplayed()
	{
		GameController controller = GameController.GetInstance();
		return this.displayed && controller.GetJournal().IsClosed();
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
		// Hidden buttons take no hover, and no button does while dragging.
		return this.displayed && !inputsController.IsDragging();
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
