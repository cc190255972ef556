/*
 * Implements a journal language tab. Hovering plays a sound and takes UI focus, and a UI click
 * while focused selects that tab's language in the journal and then releases focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JournalOngletUI : PointableUI, OverableUI {
	
	public LanguageType language;

	/// <summary>
	/// Only a forced exit releases focus; otherwise it returns false and focus is kept.
	/// </summary>
	public bool AutoExit(bool forceExit) {
		if (forceExit) {
			GameController.GetInstance().GetInputsController().ExitUI(this);
		}
		return forceExit;
	}
	
	public InteractiveCursorType GetCursorType() {
		return InteractiveCursorType.BUTTON;
	}
	
	public override void OnPointerEnter() {
		GameController instance = GameController.GetInstance();
		instance.PlayGlobalSound("Play_generic_hover", true);
		instance.GetInputsController().EnterUI(this);
	}
	
	public void CheckClick() {
		GameController instance = GameController.GetInstance();
		InputsController inputsController = instance.GetInputsController();
		if (inputsController.OnUiClic()) {
			instance.GetJournal().SelectOnglet(language);
			inputsController.ExitUI(this);
		}
	}
	
	public bool IsDisplayed() {
		return GameController.GetInstance().GetJournal().IsOpened();
	}
	
	public override bool ForceCusorOn() {
		return false;
	}
	
	public void OnOver() {
		GameController.GetInstance().GetInputsController().EnterUI(this);
	}
	
	public bool TryOpenJournal() {
		return false;
	}
	
	public override bool DisplayToolTip() {
		return false;
	}
}
