/*
 * Base for menu buttons that show a roll-over animator. Entering, by pointer or pad, plays the
 * over sound, fires RollOver, shows the rune tooltip if there is one and registers with the inputs
 * controller. ForceExit undoes all of this. InitRoll must run before use. isOn records that the
 * button has focus, and isOver records that the roll-over visual is showing. LoopRoll uses the two
 * to hide or restore the visual each frame as the cursor switches off or on.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class RollButtonUI : PointableUI, OverableUI, OverableInteractive {
	public Animator over;
	protected Image overImg;
	protected bool isOn;
	protected bool isOver;
	/// <summary>
	/// True when the over animator sits on the button's own GameObject. In that case it is never
	/// deactivated.
	/// </summary>
	private bool globalOver;
	protected bool tipDisplayed;

	public abstract InteractiveCursorType GetCursorType();
	public abstract void CheckClick();
	public abstract bool IsDisplayed();
	public abstract AbstractRuneTip GetRuneTip();
	public abstract bool CanOver();
	public abstract string GetOverSoundEvent();

	public void InitRoll() {
		over.gameObject.SetActive(true);
		globalOver = this.over.gameObject.GetInstanceID() == this.gameObject.GetInstanceID();
		overImg = over.GetComponent<Image>();
		if(!globalOver) {
			over.gameObject.SetActive(false);
		}
		isOn = false;
		isOver = false;
		tipDisplayed = false;
	}

	/// <summary>
	/// Each frame while focused, OnOverIn runs again, and its isOver guard keeps the sound and
	/// RollOver from retriggering.
	/// </summary>
	public void LoopRoll() {
		if(isOn) {
			if(GameController.GetInstance().GetInputsController().IsCursorOff()) {
				this.OnOverOut();
			}
			else {
				this.OnOverIn();
			}
		}
	}

	public bool AutoExit(bool forceExit) {
		if(forceExit) {
			this.ForceExit();
		}
		return forceExit;
	}

	/// <summary>
	/// isOn becomes true only if OnOverIn succeeded, that is, when the button is displayed.
	/// </summary>
	public override void OnPointerEnter() {
		isOn = this.OnOverIn();
	}

	/// <summary>
	/// The roll-out runs before isOn is cleared. The tooltip is exited and the inputs controller is
	/// told the UI was left.
	/// </summary>
	public void ForceExit() {
		AbstractRuneTip runeTip = this.GetRuneTip();
		GameController gameController = GameController.GetInstance();
		this.OnOverOut();
		isOn = false;
		if(runeTip != null) {
			UIController uiController = gameController.GetUIController();
			uiController.toolTipUI.ExitRune(runeTip);
		}
		gameController.GetInputsController().ExitUI(this);
		tipDisplayed = false;
	}

	protected bool OnOverIn() {
		if(this.IsDisplayed()) {
			GameController gameController = GameController.GetInstance();
			AbstractRuneTip runeTip = this.GetRuneTip();
			bool cursorOff = gameController.GetInputsController().IsCursorOff();
			// The sound plays only on a fresh entry, when neither focused nor over. It also needs
			// the cursor to be on, unless ForceCusorOn allows it.
			if(!isOn && !isOver && (!cursorOff || this.ForceCusorOn())) {
				gameController.PlayGlobalSound(this.GetOverSoundEvent(), true);
			}
			if(this.CanOver() && !isOver && !cursorOff) {
				if(over.gameObject.activeSelf) {
					over.ResetTrigger("RollOver");
					over.ResetTrigger("RollOut");
					over.SetTrigger("RollOver");
				}
				else {
					over.gameObject.SetActive(true);
				}
				isOver = true;
			}
			if(runeTip == null) {
				tipDisplayed = false;
			}
			else {
				gameController.GetUIController().toolTipUI.EnterRune(runeTip);
				tipDisplayed = true;
			}
			gameController.GetInputsController().EnterUI(this);
			return true;
		}
		return false;
	}

	protected void OnOverOut() {
		if(isOver && this.CanOver()) {
			this.ForceOverOut();
		}
	}

	/// <summary>
	/// The trigger is only sent to an active and enabled animator, but isOver is cleared either
	/// way.
	/// </summary>
	public void ForceOverOut() {
		if(over.isActiveAndEnabled) {
			over.ResetTrigger("RollOver");
			over.ResetTrigger("RollOut");
			over.SetTrigger("RollOut");
		}
		isOver = false;
	}
	
	/// <summary>
	/// Unlike OnPointerEnter, this sets isOn even when OnOverIn returned false.
	/// </summary>
	public void OnOver() {
		this.OnOverIn();
		isOn = true;
	}

	public bool TryOpenJournal() {
		return false;
	}

	public bool IsOver() {
		return isOver;
	}

	protected void HideIfKeyboard(Image buttonImg) {
		this.HideIfKeyboard(buttonImg, false);
	}

	/// <summary>
	/// The image shows only with the keyboard controller and no forceHide. Otherwise the button
	/// exits only on the frame the image goes from enabled to disabled, and the over object is
	/// deactivated unless globalOver.
	/// </summary>
	protected void HideIfKeyboard(Image buttonImg, bool forceHide) {
		if(GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.KEYBOARD && !forceHide) {
			buttonImg.enabled = true;
		}
		else {
			if(buttonImg.enabled) {
				buttonImg.enabled = false;
				this.ForceExit();
				if(!globalOver) {
					over.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// The mirror of HideIfKeyboard: the image shows for any controller except the keyboard.
	/// </summary>
	protected void HideIfNotKeyboard(Image buttonImg) {
		if(GameController.GetInstance().GetInputsController().GetControllerType() != InputsController.ControllerType.KEYBOARD) {
			buttonImg.enabled = true;
		}
		else {
			if(buttonImg.enabled) {
				buttonImg.enabled = false;
				this.ForceExit();
				if(!globalOver) {
					over.gameObject.SetActive(false);
				}
			}
		}
	}
}
