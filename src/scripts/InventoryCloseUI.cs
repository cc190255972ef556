/*
 * Runs the inventory's close button: Init shows it, Loop updates it each frame while the inventory
 * isn't closed, and a click closes an opened inventory. The close image is enabled at Init only
 * for mouse controls, and HideIfKeyboard is applied to it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCloseUI : RollButtonUI {

	public Image closeImg; 

	public void Init () {

		this.gameObject.SetActive(true);

		this.closeImg.enabled = GameController.GetInstance ().GetInputsController ().GetControllerType () == InputsController.ControllerType.MOUSE; 

		this.InitRoll();
	}

	public void Loop () {

		if (!GameController.GetInstance ().GetInventory ().IsClosed ()) {
			this.HideIfKeyboard (this.closeImg);				
			this.LoopRoll ();
		}

	}

	public void Resume () {

		this.over.gameObject.SetActive(false);
		this.isOver = false;
	}

	public override void CheckClick () {

		GameController game = GameController.GetInstance ();

		Inventory inventory = game.GetInventory ();
		InputsController inputsController = game.GetInputsController ();

		// Needs an opened inventory and a visible cursor as well as a UI click. IsDisplayed only
		// checks that the inventory isn't closed, so a click while it is shown but not opened does
		// nothing. The sound plays before Close is called.
		if (inventory.IsOpened() && !inputsController.IsCursorOff() && inputsController.OnUiClic())
		{
			game.PlayGlobalSound ("Play_inventory_close", false);
			inventory.Close();
		}

	}

	public override bool IsDisplayed () {
		return !GameController.GetInstance().GetInventory().IsClosed();

	}

	public override InteractiveCursorType GetCursorType () {
		return InteractiveCursorType.BUTTON;
	}

	public override AbstractRuneTip GetRuneTip () {
		return null; 
	}

	public override bool CanOver () {
		return !GameController.GetInstance().GetInputsController().IsDragging(); 
	}

	public override bool ForceCusorOn () {
		return true;
	}

	public override string GetOverSoundEvent () {
		return "Play_generic_hover";
	}

	public override bool DisplayToolTip () {
		return false; 
	}

}
