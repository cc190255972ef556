/*
 * Implements pad navigation while a journal rune is being dragged. It keeps an index into an array
 * of slot boxes, gives hover focus to the slot at that index, and moves the index with the stick.
 * TryQuitDrag ends the drag by handing the focused slot, or null, to the dragged item's QuitDrag;
 * a shortcut can instead retarget the browser onto the journal's current page.
 */
using UnityEngine;

public class JournalSlotBrowser : AbstractDragBrowser {

	private DragableUI dragableUI;
	
    private JournalSlotBoxUI[] slots;
	private int i;
	private JournalSlotBoxUI selectedUI;
	private LanguageType languageType;

	public JournalSlotBrowser(DragableUI newDragableUI, JournalSlotBoxUI[] newSlots, LanguageType newLanguageType) {
		this.dragableUI = newDragableUI;
		this.languageType = newLanguageType;
		InitBrowser(newSlots);
	}
	
	/// <summary>
	/// Starts on the first empty slot, or on slot 0 when every slot is filled, so newSlots must not
	/// be empty. selectedUI is cleared before RefreshUI so that the starting slot always receives
	/// OnOver.
	/// </summary>
	private void InitBrowser(JournalSlotBoxUI[] newSlots) {
		this.slots = newSlots;
		this.i = 0;
		for (int i = 0; i < newSlots.Length; i++) {
			if (newSlots[i].GetSlotUI().IsEmpty()) {
				this.i = i;
				break;
			}
		}
		this.selectedUI = null;
		this.RefreshUI();
	}

	public void QuitBrowser() {
		if (this.selectedUI != null) {
			this.selectedUI.AutoExit(true);
			this.selectedUI = null;
		}
	}

	public void ForceQuit() {
		this.dragableUI.QuitDrag(null, null);
		this.QuitBrowser();
	}

	public Vector3 GetCursorPosition() {
		if (this.selectedUI == null) {
			return this.dragableUI.GetTransform().position;
		}
		return this.selectedUI.transform.position;
	}
	
	public Vector3 MoveDirection(Vector3 center) {
		return Vector3.zero;
	}

	public void StartDrag() {
		this.dragableUI.StartDrag();
	}
	
	public void LoopDrag() {
		this.dragableUI.LoopDrag(null, null);
	}

	public bool TryQuitDrag(bool onAction, bool keepAction, bool onCancel, bool onShortCut) {
		bool cannotSwitchPage;
		if (onShortCut) {
			GameController instance = GameController.GetInstance();
			Journal journal = GameController.GetInstance().GetJournal();
			// A shortcut switches pages only when the journal is open on this browser's language,
			// the main menu is closed, and the journal returns a non-empty slot set.
			cannotSwitchPage = !journal.IsOpened() || journal.GetLanguage() != this.languageType || instance.GetUIController().mainMenu.IsOpen();
			if (!cannotSwitchPage) {
				JournalSlotBoxUI[] targetJournalSlotBoxUI = journal.GetTargetJournalSlotBoxUI();
				cannotSwitchPage = targetJournalSlotBoxUI == null || targetJournalSlotBoxUI.Length == 0;
				if (!cannotSwitchPage) {
					this.InitBrowser(targetJournalSlotBoxUI);
					instance.GetUIController().toolTipUI.ForceExitRune();
				}
			}
		} else {
			cannotSwitchPage = false;
		}
		
		// On a failed switch or a cancel, focus is dropped first, so QuitDrag below receives null
		// and the rune is removed instead of placed.
		if (cannotSwitchPage || onCancel) {
			if (this.selectedUI != null) {
				this.selectedUI.AutoExit(true);
				this.selectedUI = null;
			}
		}
		
		if (cannotSwitchPage || onAction || onCancel) {
			this.dragableUI.QuitDrag(this.selectedUI, null);
			return true;
		}
		
		// Returning false keeps the drag going.
		return false;
	}

	public void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff) {
		if (this.selectedUI == null) {
			this.RefreshUI();
			return;
		}
		
		if ((isCursorOff || !padStick.IsOnAction())) {
			return;
		}
	
		// Picks the nearest slot inside a cone around the stick direction, widening the half-angle
		// from 45 to 60 to 90 degrees only when the narrower cone finds nothing. The current slot
		// is marked with -1 so the later passes skip it. For example, a slot at 50 degrees from
		// the stick is skipped in the first pass and can win in the second.
		Vector3 originPosition = this.selectedUI.GetCenter();
		float[] horizontalAngle = new float[this.slots.Length];
		float[] distance = new float[this.slots.Length];
		float mini = float.MaxValue;
		int startI = this.i;
		bool hasFocusOn = false;
		for (int i = 0; i < this.slots.Length; i++) {
			if (startI != i) {
				Vector3 targetPosition = this.slots[i].GetCenter();
				horizontalAngle[i] = Vector2.Angle(padStick.GetAxis(), targetPosition - originPosition);
				distance[i] = Vector2.Distance(targetPosition, originPosition);

				if (horizontalAngle[i] < 45f && distance[i] < mini) {
					this.i = i;
					hasFocusOn = true;
					mini = distance[i];
				}
			} else {
				horizontalAngle[i] = -1f;
				distance[i] = -1f;
			}
		}
		
		if (!hasFocusOn) {
			for (int i = 0; i < this.slots.Length; i++) {
				if (horizontalAngle[i] >= 0f && horizontalAngle[i] < 60f && distance[i] < mini) {
					this.i = i;
					hasFocusOn = true;
					mini = distance[i];
				}
			}
		}
		
		if (!hasFocusOn) {
			for (int i = 0; i < this.slots.Length; i++) {
				if (horizontalAngle[i] >= 0f && horizontalAngle[i] < 90f && distance[i] < mini) {
					this.i = i;
					hasFocusOn = true;
					mini = distance[i];
				}
			}
		}
		
		if (hasFocusOn) {
			this.RefreshUI();
		}
	}

	/// <summary>
	/// Switching focus auto-exits the previous slot before hovering the new one; nothing happens if
	/// the index still points at the focused slot.
	/// </summary>
	private void RefreshUI() {
		JournalSlotBoxUI slotBox = this.slots[this.i];
		if (this.selectedUI == null) {
			slotBox.OnOver();
			this.selectedUI = slotBox;
		} else if (this.selectedUI.GetInstanceId() != slotBox.GetInstanceId()) {
			this.selectedUI.AutoExit(true);
			slotBox.OnOver();
			this.selectedUI = slotBox;
		}
	}

	public bool AllowShortcut() {
		return true;
	}
}
