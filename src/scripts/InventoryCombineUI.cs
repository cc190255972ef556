/*
 * Runs the inventory's combine button, which calls TryCombine on a click while the inventory is
 * opened. Its image depends on the controller type and on whether an item is held. Init shows it
 * for mouse controls, Loop applies HideIfKeyboard with !hasItem while opened, and Resume enables
 * it only for mouse with an item. Resume also activates colliderImg exactly when the image is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCombineUI : RollButtonUI {

	public Image closeImg; 
	public Image colliderImg;

	public void Init () {

		this.gameObject.SetActive(true);

		this.closeImg.enabled = GameController.GetInstance ().GetInputsController ().GetControllerType () == InputsController.ControllerType.MOUSE; 

		this.InitRoll();
	}

	public void Loop (bool hasItem) {

		Inventory inventory = GameController.GetInstance().GetInventory();
		if (!inventory.IsClosed ()) {

			if (inventory.IsOpened ()) {
				// Only applied while opened; when the inventory is neither closed nor opened, the
				// image keeps its current state.
				this.HideIfKeyboard (this.closeImg, !hasItem);				
			}

			this.LoopRoll ();
		}

	}

	public void Resume (bool hasItem) {

		this.over.gameObject.SetActive(false);
		this.isOver = false;

		// Non-short-circuit & on two bools evaluates both sides and is true only for MOUSE with an
		// item.
		this.closeImg.enabled =  GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE & hasItem; 

		this.colliderImg.gameObject.SetActive (this.closeImg.enabled); 

	}

	public override void CheckClick () {

		GameController game = GameController.GetInstance ();

		Inventory inventory = game.GetInventory ();
		InputsController inputsController = game.GetInputsController ();

		if (inventory.IsOpened() && !inputsController.IsCursorOff() && inputsController.OnUiClic())
		{
			inventory.TryCombine ();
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
