using UnityEngine;

//<summary>
//UI cutoff screen for transition
//</summary>
public class CutoffUI : MonoBehaviour {
  public BlinkUI blinkUI = null;						// Blink UI
  public ZoomUI zoomUI = null;              // Zoom UI
  public ZoomUI unzoomUI = null;						// Unzoom UI
	public GameObject blackBackground = null;	// Black background
  /// <summary>
  /// A negative value means no launch is pending.
  /// </summary>
  private float launchAnimationDelayLeft = -1f;             // Delay before launching animation in seconds
  private CutoffDefinition cutoffDefinition = null;         // Cutoff definition
  private bool goToLinkedPortal = false;                    // True if we need to go to linked portal
  private AbstractCutoff currentCutoffUI = null;            // Current cutoff UI playing
	/// <summary>
	/// The number of Loop frames to wait after the target place is initialised before the end
	/// animation starts.
	/// </summary>
	private int waitLaunchTransition = 0; 										// Wait before launch animation

  //<summary>
  //Init UI cutoff
  //</summary>
  public void Init() {
    gameObject.SetActive(true);
    blinkUI.Init();
    zoomUI.Init();
    unzoomUI.Init();
    launchAnimationDelayLeft = -1f;
    cutoffDefinition = null;
    goToLinkedPortal = false;
    currentCutoffUI = blinkUI;
		waitLaunchTransition = 0;
		blackBackground.SetActive(false);
  }

  //<summary>
  //Launch cutoff animation for specific blink
  //</summary>
  //<param name="newCutoffDefinition">Cutoff definition</param>
	//<param name="blinkType">Blink type constant</param>
  public void LaunchBink(CutoffDefinition newCutoffDefinition, BlinkType blinkType) {
    blinkUI.SetBlinkType(blinkType);
    LaunchTransition(newCutoffDefinition, CutoffType.BLINK);
  }

  //<summary>
  //Launch cutoff animation
  //</summary>
  //<param name="newCutoffDefinition">Cutoff definition</param>
  //<param name="cutoffType">Cutoff type constant</param>
  public void LaunchTransition(CutoffDefinition newCutoffDefinition, CutoffType cutoffType) {
    cutoffDefinition = newCutoffDefinition;
    // A negative delay never enters the countdown in Loop, so Play is not triggered from there.
    launchAnimationDelayLeft = cutoffDefinition.GetTransitionDelay();

    switch (cutoffType) {
      case CutoffType.ZOOM: currentCutoffUI = zoomUI; break;
      case CutoffType.UNZOOM: currentCutoffUI = unzoomUI; break;
      default: currentCutoffUI = blinkUI; break;
    }

    // Runs Loop at once. A delay of 0 drops below zero on this same call, so Play starts
    // immediately.
    Loop();
  }

  //<summary>
  //Manage behaviour
  //</summary>
	public void Loop() { 
    PlaceController placeController = GameController.GetInstance().GetPlaceController();

    if (launchAnimationDelayLeft >= 0f) {
      launchAnimationDelayLeft -= Time.deltaTime;

      if (launchAnimationDelayLeft < 0f) {
        // Play fires only on the frame the countdown crosses below zero.
        currentCutoffUI.Play();
      }
    }

    if (goToLinkedPortal) {
      // LoadPlace is called every frame until TryLoadInProgress reports the load as finished.
      placeController.LoadPlace(cutoffDefinition.GetTargetPlaceId(), true, true);

      if (! placeController.TryLoadInProgress()) {
        Place targetPlace = placeController.GetPlace(cutoffDefinition.GetTargetPlaceId());
        if (targetPlace != null) {
          targetPlace.TryInit(true);
          goToLinkedPortal = false;
          // When the camera switches, the wait is two frames instead of one before the end
          // animation starts and the black background is hidden.
          if (cutoffDefinition.SwitchCamera()) {
						waitLaunchTransition = 2;
					} else {
						waitLaunchTransition = 1;
					}
        }
      }
    }

		else if (waitLaunchTransition > 0) {
			waitLaunchTransition -= 1;

			if (waitLaunchTransition <= 0) {
				currentCutoffUI.LaunchTransition();
				blackBackground.SetActive(false);
				waitLaunchTransition = 0;
			}
		}

    currentCutoffUI.Loop();
  }

  //<summary>
  //Call when cutoff screen is black and launch transition
  //</summary>
  public void OnScreenBlack() {
    // Ignored when no transition is running.
    if (cutoffDefinition != null) {
			blackBackground.SetActive(true);
      goToLinkedPortal = true;
			waitLaunchTransition = 0;
      GameController.GetInstance().GetPlaceController().TryLoadInProgress();
    }
  }

  //<summary>
  //Stop cutoff UI
  //</summary>
  public void OnAnimationEnd() {
    // cutoffDefinition must still be set here; it is cleared just after.
    cutoffDefinition.OnCutoffEnd();
    cutoffDefinition = null;
    launchAnimationDelayLeft = -1f;
    goToLinkedPortal = false;
		waitLaunchTransition = 0;
    currentCutoffUI.Stop();
  }

  //<summary>
  //Return true if there is a transition on place
  //</summary>
  public bool IsOnTransition() {
    // True during the delay countdown and for as long as the cutoff UI object is active.
    return launchAnimationDelayLeft > 0f || currentCutoffUI.IsActive();
  }
}
