/*
 * Drives the in-game button that opens the journal, using the roll-over behaviour inherited from
 * RollButtonUI. Init must run first; after that, Loop is called repeatedly and only acts while the
 * journal is closed, the title screen is not showing and the button is not force-closed. Two flags
 * carry state between calls: newRunes makes the new-rune alert fire once per change rather than on
 * every call, and forceClosed, set by CloseJournalButton and cleared by ReOpenJournalButton, stops
 * Loop and makes IsDisplayed return false.
 */
using UnityEngine;

public class JournalOpenUI : RollButtonUI {
	
	public Animator openAnimator;
	
	private bool newRunes;
	
	private bool forceClosed;

	public void Init() {
		gameObject.SetActive(true);
		InitRoll();
		newRunes = false;
		forceClosed = false;
		ForceRefreshDisplay();
	}
	
	public void ForceRefreshDisplay() {
		GameController instance = GameController.GetInstance();
		// The button is shown only once at least one language is known and the title screen is not
		// showing.
		gameObject.SetActive(instance.GetLanguageController().HasKnownLanguage() && !instance.GetPlaceController().IsOnTitleScreen());
	}

	public void Loop() {
		GameController instance = GameController.GetInstance();
		if (instance.GetJournal().IsClosed() && !instance.GetPlaceController().IsOnTitleScreen() && !forceClosed) {
			// The animator receives the controller type's enum value as a float.
			openAnimator.SetFloat("ControllerType", (float)instance.GetInputsController().GetControllerType());
			LoopRoll();
			if (!instance.GetUIController().cutoffUI.IsOnTransition()) {
				if (instance.GetLanguageController().HasNewRunes()) {
					if (!gameObject.activeSelf) {
						gameObject.SetActive(true);
					}
					// The alert works as an edge: the sound and StartNew play only when new runes
					// appear, and StopNew fires once when they are gone. Both are skipped during a
					// cutoff transition, so a change then waits until it ends.
					if (!newRunes) {
						instance.PlayGlobalSound("Play_rune_new_alert", false);
						openAnimator.SetTrigger("StartNew");
						newRunes = true;
					}
				} else {
					if (newRunes) {
						openAnimator.SetTrigger("StopNew");
						newRunes = false;
					}
				}
			}
		}
	}
	
	public override void CheckClick() {
		GameController instance = GameController.GetInstance();
		Journal journal = instance.GetJournal();
		if (journal.IsClosed() && instance.GetInputsController().OnUiClic()) {
			instance.PlayGlobalSound("Play_journal_open", false);
			journal.OpenJournal(true);
		}
	}

	public void ReOpenJournalButton() {
		gameObject.SetActive(true);
		if (openAnimator.enabled) {
			openAnimator.SetTrigger("Open");
		}
		forceClosed = false;
	}
	
	public void CloseJournalButton(bool force) {
		if (force) {
			gameObject.SetActive(false);
		} else {
			// A forced close hides the object at once; otherwise the Close animation plays, but
			// only if the button is visible and its animator is enabled. Either way, forceClosed
			// stays set until ReOpenJournalButton.
			if (gameObject.activeSelf && openAnimator.enabled) {
				openAnimator.SetTrigger("Close");
			}
		}
		forceClosed = true;
	}

	public override bool IsDisplayed() {
		GameController instance = GameController.GetInstance();
		return !forceClosed && instance.GetJournal().IsClosed() && !instance.GetInputsController().IsDragging();
	}
	
	public void OnAddPage() {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
	}

	public override InteractiveCursorType GetCursorType() {
		return InteractiveCursorType.BUTTON;
	}
	
	public override AbstractRuneTip GetRuneTip() {
		return null;
	}

	public override bool CanOver() {
		return true;
	}
	
	public override bool ForceCusorOn() {
		GameController instance = GameController.GetInstance();
		UIController uiController = instance.GetUIController();
		// The cursor is forced on unless a camera animation, a cutoff transition or a terminal
		// keyboard animation is running.
		return !instance.GetCameraController().IsOnAnimation() && !uiController.cutoffUI.IsOnTransition() && !uiController.terminalKeyboardsUI.IsOnAnimation();
	}
	
	public override string GetOverSoundEvent() {
		return "Play_inGame_hover";
	}
	
	public override bool DisplayToolTip() {
		return false;
	}
}
