/*
 * One radar marker drawn over an interactive on screen. It is driven by an Animator with In and
 * Out triggers, plus portal variants for portal cursor types. The marker moves through READY, IN,
 * DISPLAYED, OUT and back to READY, with EndIn and EndOut closing the two animated phases. Each
 * frame, RadarUI calls Prepare on every item, then DisplayInteractive on those still wanted, which
 * clears needHide, and then Loop. Loop starts the Out animation for any displayed item left
 * unclaimed. LateLoop follows the interactive's screen position and pulses the found marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarItemUI : MonoBehaviour {
	public Image img;
	public Image found;
	public float fadeAlpha;

	private Animator animator;
	private AbstractPadInteractive interactive;
	private bool onAnimation;
	/// <summary>
	/// Set by Prepare and cleared by DisplayInteractive and at the end of Loop, so it only lasts
	/// for a single frame's pass.
	/// </summary>
	private bool needHide;
	private RadarState state;

	private enum RadarState {READY, IN, DISPLAYED, OUT};

	public void Init() {
		animator = this.GetComponent<Animator>();
		onAnimation = false;
		interactive = null;
		needHide = false;
		this.gameObject.SetActive(false);
		state = RadarState.READY;
	}

	public void Prepare() {
		needHide = true;
	}
	
	/// <summary>
	/// An item still in IN while unclaimed does not go out yet. Its state is not DISPLAYED and its
	/// interactive is set, so neither branch runs, and the Out starts on the first unclaimed frame
	/// after EndIn.
	/// </summary>
	public void Loop() {
		if(needHide && state == RadarState.DISPLAYED) {
			if(this.gameObject.activeSelf && !onAnimation) {
				this.ResetTrigger();
				if(this.IsPortal()) {
					animator.SetTrigger("OutPortal");
				}
				else {
					animator.SetTrigger("Out");
				}
				onAnimation = true;
				state = RadarState.OUT;
			}
		}
		else if(interactive == null || state == RadarState.READY) {
			onAnimation = false;
			interactive = null;
			this.gameObject.SetActive(false);
		}
		needHide = false;
	}

	public void LateLoop(Camera mainCamera, float newPointAlpha) {
		if(interactive != null) {
			this.transform.position = interactive.GetCursorScreenPosition(mainCamera);
			// Example: fadeAlpha 0.8 with a curve value of 0.5 gives the found marker an alpha of
			// 0.4.
			found.color = new Color(1f, 1f, 1f, fadeAlpha * newPointAlpha);
		}
	}

	public void DisplayInteractive(AbstractPadInteractive newInteractive, bool target) {
		// The In animation restarts only when the item is READY or bound to a different
		// interactive. Re-showing the same interactive just updates the colour and the found
		// marker.
		if(state == RadarState.READY || !this.UseInteractive(newInteractive)) {
			// Assigned before IsPortal so the portal check uses the new interactive's cursor type.
			interactive = newInteractive;

			if(this.IsPortal()) {
				if(!this.gameObject.activeSelf) {
					this.gameObject.SetActive(true);
				}
				this.ResetTrigger();
				animator.SetTrigger("InPortal");
			}
			else if(this.gameObject.activeSelf) {
				this.ResetTrigger();
				animator.SetTrigger("In");
			}
			else {
				// A non-portal item that was inactive is only activated, with no In trigger set.
				this.gameObject.SetActive(true);
				this.ResetTrigger();
			}

			onAnimation = true;
			state = RadarState.IN;
		}

		if(target) {
			// Black marks the selected target and white marks the others.
			img.color = Color.black;
		}
		else {
			img.color = Color.white;
		}
		found.gameObject.SetActive(newInteractive.IsRadarNew());
		
		needHide = false;
	}

	public bool UseInteractive(AbstractPadInteractive otherInteractive) {
		return interactive != null && otherInteractive.GetInstanceId() == interactive.GetInstanceId();
	}
   
	private bool IsPortal() {
		if(interactive == null) {
			return false;
		}
		InteractiveCursorType type = interactive.GetCursorType();
		return type == InteractiveCursorType.PORTAL_OPEN || type == InteractiveCursorType.PORTAL_CLOSED;
	}

	/// <summary>
	/// Clears all four triggers so that one set earlier cannot fire after a different animation is
	/// requested.
	/// </summary>
	private void ResetTrigger() {
		animator.ResetTrigger("In");
		animator.ResetTrigger("InPortal");
		animator.ResetTrigger("Out");
		animator.ResetTrigger("OutPortal");
	}

	/// <summary>
	/// DISPLAYED plays the Out animation, and a READY item is reset immediately. While In or Out is
	/// playing, nothing happens.
	/// </summary>
	public void Hide() {
		if(state == RadarState.DISPLAYED) {
			this.ResetTrigger();
			if(this.IsPortal()) {
				animator.SetTrigger("OutPortal");
			}
			else {
				animator.SetTrigger("Out");
			}
			onAnimation = true;
			state = RadarState.OUT;
		}
		else if(!onAnimation) {
			interactive = null;
			needHide = false;
			this.gameObject.SetActive(false);
			state = RadarState.READY;
		}
	}
	
	/// <summary>
	/// Only READY items count as free for reuse by RadarUI.
	/// </summary>
	public bool IsAvailable() {
		return state == RadarState.READY;
	}

	public void EndIn() {
		onAnimation = false;
		state = RadarState.DISPLAYED;
	}

	public void EndOut() {
		onAnimation = false;
		state = RadarState.READY;
		this.gameObject.SetActive(false);
	}
	
	public void CleanOnPlaceChange() {
		onAnimation = false;
		interactive = null;
		needHide = false;
		this.gameObject.SetActive(false);
		state = RadarState.READY;
	}
}
