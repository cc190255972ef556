/*
 * Acts as the screen-space overlay for whichever journal slot is targeted. Show binds it to a
 * JournalSlotUI, moves it over that slot's projected position and takes over the slot's over
 * animator; Loop then runs while it is active, and Hide clears tooltip and focus. A rune that is
 * assigned but not validated can be dragged out with the journal's keyDrag following, and QuitDrag
 * decides whether the rune moves to another slot or is removed. Tooltips show the slot's own rune
 * once it is validated, or fall back to the page's look-rune inscription for non-keyboard
 * controllers.
 */
using UnityEngine;

public class JournalSlotBoxUI : RollButtonUI, DragableUI, AbstractRuneTip, JournalPageBrowsable {

	private JournalSlotUI slotUI;

	public void Show(JournalSlotUI newSlotUI) {
		this.slotUI = newSlotUI;
		gameObject.SetActive(true);
		// Turns off the previously bound slot's over animator before switching, so only the new
		// slot shows its over state.
		if (over != null) {
			over.gameObject.SetActive (false);
		}
		this.transform.position = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(this.slotUI.transform.position);
		over = newSlotUI.overAnimator;
		InitRoll();
	}

	public void Loop() {
		if (gameObject.activeSelf) {
			GameController instance = GameController.GetInstance();
			// The look-rune fallback is limited to non-keyboard controllers and to slots that have
			// an inscription attached.
			bool displayLookRunes = this.slotUI.lookRunes != null && instance.GetInputsController().GetControllerType() != InputsController.ControllerType.KEYBOARD;
			if (CanOver()) {
				LoopRoll();
			} else if (isOver) {
				ForceOverOut();
			}
			// tipDisplayed latches, so the tooltip is entered once per hover rather than every
			// frame; a validated rune takes priority over the look-rune fallback.
			if (isOn && !tipDisplayed) {
				RuneData runeData = this.slotUI.GetRuneData();
				if (runeData != null && runeData.GetState() == RuneStateData.VALIDATED) {
					instance.GetUIController().toolTipUI.EnterRune(this);
					instance.GetInputsController().EnterUI(this);
					tipDisplayed = true;
				} else if (displayLookRunes) {
					instance.GetUIController().toolTipUI.EnterRune(this.slotUI.lookRunes);
					instance.GetInputsController().EnterUI(this);
					tipDisplayed = true;
				}
			}
			
			// With a non-keyboard controller, a focused slot that is not validated makes its
			// assigned rune image fully transparent; in every other case the image is drawn black.
			if (instance.GetInputsController().GetControllerType() != InputsController.ControllerType.KEYBOARD && this.isOn && (this.slotUI == null || !this.slotUI.IsValid())) {
				this.slotUI.runeAssignImg.color = new Color(0f, 0f, 0f, 0f);
			} else {
				this.slotUI.runeAssignImg.color = Color.black;
			}
			
			// Mirrors isOn onto the illustration only while the inscription is not hovered itself,
			// so its own OnEnter state is not overridden.
			if (displayLookRunes && !this.slotUI.lookRunes.IsOn()) {
				this.slotUI.lookRunes.illustration.gameObject.SetActive(this.isOn);
			}
		}
	}

	public void Hide() {
		GameController instance = GameController.GetInstance();
		instance.GetUIController().toolTipUI.ExitRune(this);
		instance.GetInputsController().ExitUI(this);
		if (this.slotUI != null && this.slotUI.lookRunes != null) {
			this.slotUI.lookRunes.illustration.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hover is refused on touch input. Otherwise it is allowed during any drag, or when the slot
	/// holds an assigned rune that is not yet validated.
	/// </summary>
	public override bool CanOver() {
		RuneData runeData = this.slotUI.GetRuneData();
		InputsController inputsController = GameController.GetInstance().GetInputsController();
		return !inputsController.GetType().Equals(typeof(TouchController)) && (inputsController.IsDragging() || (runeData != null && runeData.GetState() == RuneStateData.ASSIGNATED));
	}

	public override InteractiveCursorType GetCursorType() {
		// Shows the drag cursor for a rune that is not validated, unless the journal is waiting on
		// a validation animation.
		if (this.slotUI.GetRuneData() != null && this.slotUI.GetRuneData().GetState() != RuneStateData.VALIDATED && !GameController.GetInstance().GetJournal().WaitValidAnimation()) {
			return InteractiveCursorType.DRAG;
		}
		return InteractiveCursorType.MOVE;
	}
	
	public override AbstractRuneTip GetRuneTip() {
		if (this.slotUI == null) {
			return null;
		}
		if (this.slotUI.IsValid()) {
			return this;
		}
		if (this.slotUI.lookRunes != null && GameController.GetInstance().GetInputsController().GetControllerType() != InputsController.ControllerType.KEYBOARD) {
			return this.slotUI.lookRunes;
		}
		return null;
	}
	
	public string GetTranslation(I18nType type) {
		RuneData runeData = this.slotUI.GetRuneData();
		if (runeData == null) {
			return null;
		}
		return runeData.GetTranslation(type);
	}
	
	/// <summary>
	/// During a drag, only slots without a validated rune count as displayed. Touch input always
	/// counts. Otherwise the slot needs an assigned or validated rune.
	/// </summary>
	public override bool IsDisplayed() {
		InputsController inputsController = GameController.GetInstance().GetInputsController();
		if (inputsController.IsDragging()) {
			return !this.IsValidated();
		}
		if (inputsController.GetType().Equals(typeof(TouchController))) {
			return true;
		}
		return this.slotUI != null && this.slotUI.GetRuneData() != null && (this.slotUI.GetRuneData().GetState() == RuneStateData.ASSIGNATED || this.slotUI.IsValid());
	}

	public bool IsValidated() {
		return this.slotUI != null && this.slotUI.GetRuneData() != null && this.slotUI.GetRuneData().GetState() == RuneStateData.VALIDATED;
	}

	/// <summary>
	/// On touch input, a touch made while a JournalKeyUI was the previous hover drops that key onto
	/// this slot, and the delete shortcut clears a rune that is not validated. Other inputs start a
	/// drag of a rune that is not validated.
	/// </summary>
	public override void CheckClick() {
		InputsController inputsController = GameController.GetInstance().GetInputsController();
		if (inputsController.GetType().Equals(typeof(TouchController))) {
			if (((TouchController)inputsController).OnTouch()) {
				OverableUI previousOverUI = inputsController.GetPreviousOverUI();
				if (previousOverUI != null && previousOverUI.GetType().Equals(typeof(JournalKeyUI))) {
					((JournalKeyUI)previousOverUI).QuitDrag(this, null);
				}
			} else if (inputsController.IsShortcutDeleteRune() && !IsValidated()) {
				QuitDrag(null, null);
			}
		} else if (inputsController.OnStartDrag() && !IsValidated()) {
			inputsController.EnterDragUI(this);
		}
	}

	public void StartDrag() {
		if (this.slotUI != null) {
			RuneData runeData = this.slotUI.GetRuneData();
			if (runeData != null) {
				GameController.GetInstance().GetJournal().keyDrag.Show(runeData, this.transform.position, true);
			}
		}
	}
	
	public void LoopDrag(OverableUI targetUI, ItemReceiver targetItemReceiver) {
		GameController.GetInstance().GetJournal().keyDrag.Loop(true);
	}
	
	/// <summary>
	/// When dropped on a validated slot, this rune is removed and its key unassigned. When dropped
	/// on another slot, the rune is selected there, and this slot is cleared without unassigning,
	/// because Select has just assigned the key to the target. Dropping on the same slot leaves it
	/// as it was. Any other target removes the rune and plays the unslot sound.
	/// </summary>
	public void QuitDrag(OverableUI targetUI, ItemReceiver targetItemReceiver) {
		if (targetUI != null && targetUI.GetType() == typeof(JournalSlotBoxUI)) {
			JournalSlotBoxUI journalSlotBoxUI = (JournalSlotBoxUI)targetUI;
			if (journalSlotBoxUI.IsValidated()) {
				this.slotUI.Unselect(true);
			} else {
				journalSlotBoxUI.GetSlotUI().Select(this.slotUI.GetRuneData(), true);
				GameController.GetInstance().PlayGlobalSound("Play_runes_slot", false);
				if (this.GetInstanceId() != journalSlotBoxUI.GetInstanceId()) {
					this.slotUI.Unselect(false);
				}
			}
		} else {
			this.slotUI.Unselect(true);
			GameController.GetInstance().PlayGlobalSound("Play_journal_runes_unslot", false);
		}
		GameController.GetInstance().GetJournal().keyDrag.Hide();
    }
	
	public JournalSlotUI GetSlotUI() {
		return slotUI;
	}
	
	/// <summary>
	/// Returns an empty array when the slot holds no rune; otherwise it returns a single-element
	/// array with that rune's id.
	/// </summary>
	public int[] GetRunes() {
		RuneData runeData = this.slotUI.GetRuneData();
		if (runeData != null) {
			return new int[] { runeData.GetId() };
		}
		return new int[0];
	}

	public LanguageData GetLanguage() {
		GameController instance = GameController.GetInstance();
		return instance.GetLanguageController().GetLanguageData(instance.GetJournal().GetLanguage());
	}
	
	public LanguageType GetLanguageType() {
		return GameController.GetInstance().GetJournal().GetLanguage();
	}
	
	public Vector3 GetPosition() {
		// Lifts the tooltip anchor by 5 pixels at a 1080-pixel screen height, scaled by that
		// height: a 2160-pixel-high screen gives 10.
		return this.transform.position + Vector3.up * 5f * Screen.height / 1080f;
	}
	
	public override bool ForceCusorOn() {
		return true;
	}
	
	public override string GetOverSoundEvent() {
		return "Play_generic_hover";
	}
	
	public bool IsKeyRune() {
		return true;
	}

	public AbstractDragBrowser GetOnDragBrowser() {
		return null;
	}
	
	public Transform GetTransform() {
		return transform;
	}

	public void OnEnter() {
	}
	
	public Vector3 GetCenter() {
		return GetPosition();
	}
	
	public SpeechLine GetSpeechLine() {
		return null;
	}
	
	/// <summary>
	/// Shows the tooltip only for validated slots.
	/// </summary>
	public override bool DisplayToolTip() {
		return this.slotUI != null && this.slotUI.IsValid();
	}
	
	/// <summary>
	/// Explicit implementation that gives JournalPageBrowsable the component's instance id rather
	/// than the GameObject id.
	/// </summary>
	int JournalPageBrowsable.GetInstanceID() {
		return base.GetInstanceID();
	}
}
