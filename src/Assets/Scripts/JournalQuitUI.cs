/*
 * Pause button shown while the journal is not closed. Loop hides its image for keyboard and
 * updates the roll-over state. A click opens the pause menu, but only while the journal is opened
 * and the cursor is not off.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalQuitUI : RollButtonUI {
	
	public Image quitImg;

	public void Init() {
		gameObject.SetActive(true);
		InitRoll();
	}
	
	public void Loop() {
		if (!GameController.GetInstance().GetJournal().IsClosed()) {
			HideIfKeyboard(quitImg);
			LoopRoll();
		}
	}

	/// <summary>
	/// Clears the inherited hover highlight and flag directly, without going through the roll-over
	/// logic.
	/// </summary>
	public void Resume() {
		over.gameObject.SetActive(false);
		isOver = false;
	}
	
	public override void CheckClick() {
		GameController instance = GameController.GetInstance();
		InputsController inputsController = instance.GetInputsController();
		if (instance.GetJournal().IsOpened() && !inputsController.IsCursorOff() && inputsController.OnUiClic()) {
			instance.PlayGlobalSound("Play_generic_valid", false);
			instance.uiController.mainMenu.ShowPause();
		}
	}
	
	public override bool IsDisplayed() {
		return !GameController.GetInstance().GetJournal().IsClosed();
	}

	public override InteractiveCursorType GetCursorType() {
		return InteractiveCursorType.BUTTON;
	}
	
	public override AbstractRuneTip GetRuneTip() {
		return null;
	}
	
	public override bool CanOver() {
		// Hovering is blocked while something is being dragged.
		return !GameController.GetInstance().GetInputsController().IsDragging();
	}
	
	public override bool ForceCusorOn() {
		return true;
	}
	
	public override string GetOverSoundEvent() {
		return "Play_generic_hover";
	}
	
	public override bool DisplayToolTip() {
		return false;
	}
}
