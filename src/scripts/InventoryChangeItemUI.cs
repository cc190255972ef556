/*
 * Runs a previous/next item button in the inventory: Init shows it, Loop updates it each frame
 * while the inventory isn't closed, Resume clears hover state, and LateLoop copies the button's
 * colour to the indicator. The button shows only when the inventory has several items, and a click
 * steps backwards or forwards depending on prev.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryChangeItemUI : RollButtonUI {

	/// <summary>
	/// Picks the direction: true calls PrevItem on a click, false calls NextItem.
	/// </summary>
	public bool prev; 
	public Image buttonImg; 
	public Image indicImg;
	/// <summary>
	/// Indexed by the controller type's integer value, so it needs one sprite per controller type,
	/// MOUSE included.
	/// </summary>
	public Sprite[] indics; 

	public void Init () {

		this.gameObject.SetActive(true);

		this.InitRoll();

		this.buttonImg.enabled = true; 
		this.indicImg.enabled = false; 

	}

	public void Loop (Inventory inventory) {

		if (!inventory.IsClosed()) {
			GameController game = GameController.GetInstance (); 
			this.LoopRoll ();
			this.buttonImg.enabled = game.GetInventory().HasSeveralItems();

			if (this.buttonImg.enabled) {
				InputsController.ControllerType controllerType = game.GetInputsController ().GetControllerType ();
				// The sprite is still assigned for MOUSE, but the indicator stays hidden in that
				// case.
				this.indicImg.enabled = controllerType != InputsController.ControllerType.MOUSE; 
				this.indicImg.sprite = this.indics[(int)controllerType]; 
			} else {
				this.indicImg.enabled = false; 
			}				

		}

	}

	public void Resume () {

		this.over.gameObject.SetActive(false);
		this.isOver = false;

		// The indicator image is left as it is here; the next Loop sets it again.
		this.buttonImg.enabled = GameController.GetInstance().GetInventory().HasSeveralItems();

	}

	public override void CheckClick () {

		GameController game = GameController.GetInstance ();

		InputsController inputsController = game.GetInputsController();
		if (inputsController.OnUiClic()) {
			if (this.prev) {
				game.GetInventory().PrevItem();
			} else {
				game.GetInventory().NextItem();
			}
		}

	}

	public override bool IsDisplayed () {
		Inventory inventory = GameController.GetInstance().GetInventory(); 
		return inventory.IsOpened() && inventory.HasSeveralItems();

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

	public void LateLoop () {
		// Keeps the indicator tinted the same as the button, so it follows any colour change on
		// the button.
		this.indicImg.color = this.buttonImg.color; 
	}

	public override bool DisplayToolTip () {
		return false; 
	}
}
