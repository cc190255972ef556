/*
 * Plays a full-screen blink animation that covers place transitions, and ties the animation to the
 * game's time scale and camera blur. The cutoff UI picks a blink type with SetBlinkType and then
 * calls Play. UpdateBlurAndTime runs on each Loop call and pushes the public blurIntensity and
 * timeRate fields into Time.timeScale, the animator speed and the camera blur. OnScreenBlack and
 * OnAnimationEnd hand the two key moments back to the UI controller's cutoff UI. LaunchTransition
 * fires the closing "End" trigger, and Stop puts time and blur back to neutral.
 */
using UnityEngine;

//<summary>
//UI blink to cutoff screen for transition
//</summary>
public class BlinkUI : MonoBehaviour, AbstractCutoff {
  public Animator blinkAnimator = null; 			// Blink animator
  public float blurIntensity = 0;						// Blur intensity
	public float timeRate = 1;								// Time scale
  private BlinkType blinkType = BlinkType.DEFAULT;                      // BlinkType
  /// <summary>
  /// Its Next value goes into the animator's "Glich" integer, but only for the SIMU blink type.
  /// </summary>
  private ShuffleInt glichRandom = null;                                // Shuffle random

  //<summary>
  //Init blink UI
  //</summary>
  public void Init() {
    gameObject.SetActive(false);
    // The object starts hidden, and the blink stays as DEFAULT until a caller sets another type.
    glichRandom = new ShuffleInt(5);
    blinkType = BlinkType.DEFAULT;
    blurIntensity = 0f;
    timeRate = 1f;
  }

  //<summary>
  //Set blink type
  //</summary>
  //<param name="newBlinkType">Blink type constant</param>
  public void SetBlinkType(BlinkType newBlinkType) {
    blinkType = newBlinkType;
  }

  //<summary>
  //Play UI animation
  //</summary>
  public void Play() {
    gameObject.SetActive(true);
    // Blur and time are reset and applied before the trigger fires, so a slowed time scale left by
    // the previous blink does not leak into the new one.
    blurIntensity = 0;
    timeRate = 1f;
    UpdateBlurAndTime();

    switch (blinkType) {
      case BlinkType.INTRO:                blinkAnimator.SetTrigger("Intro"); break;
      case BlinkType.WAKE_UP:              blinkAnimator.SetTrigger("WakeUp"); break;
      case BlinkType.HAND_GRAB:            GameController.GetInstance().PlayGlobalSound("Play_detection_lvl1_gameOver", false); blinkAnimator.SetTrigger("HandGrab"); break;
      case BlinkType.TELEPORT:             blinkAnimator.SetTrigger("Teleport"); break;
      case BlinkType.GUERRIER:             GameController.GetInstance().PlayGlobalSound("Play_detection_lvl2_gameOver", false); blinkAnimator.SetTrigger("Guerrier"); break;
      case BlinkType.MONSTRE:              GameController.GetInstance().PlayGlobalSound("Play_monster_attaque", false); blinkAnimator.SetTrigger("Monstre"); break;
      case BlinkType.WAKE_UP_END:          blinkAnimator.SetTrigger("WakeUpEnd"); break;
      // FACADE plays its own ejection sound but reuses the "Default" animation trigger.
      case BlinkType.FACADE:               GameController.GetInstance().PlayGlobalSound("Play_level3_ejection", false); blinkAnimator.SetTrigger("Default"); break;
      case BlinkType.ELECTROCUTE:          blinkAnimator.SetTrigger("Electrocute"); break;
      case BlinkType.INTRO_SIMU:           blinkAnimator.SetTrigger("IntroSimu"); break;
      // For SIMU the "Glich" integer is set in the same call as the trigger, so the animator can
      // choose a variant when the transition fires.
      case BlinkType.SIMU:                 GameController.GetInstance().PlayGlobalSound("Play_simu_transition_glitch", false); blinkAnimator.SetTrigger("Simu"); blinkAnimator.SetInteger("Glich", glichRandom.Next()); break;
      case BlinkType.SIMU_END:             GameController.GetInstance().PlayGlobalSound("Play_simu_endGlitch", false); blinkAnimator.SetTrigger("SimuEnd"); break;
			case BlinkType.ELECTROCUTE_SERVER:   blinkAnimator.SetTrigger("ElectrocuteServeur"); break;
			case BlinkType.WAKE_UP_GLICH:        GameController.GetInstance().PlayGlobalSound("Play_simu_transition_glitch", false); blinkAnimator.SetTrigger("WakeUpGlich"); break;
			case BlinkType.WAKE_UP_FALSE_END:    blinkAnimator.SetTrigger("WakeUpFalseEnd"); break;
			case BlinkType.STONE_FALL:           blinkAnimator.SetTrigger("StoneFall"); break;
			case BlinkType.SIMU_END_MONSTER:     GameController.GetInstance().PlayGlobalSound("Play_simu_transition_glitch", false); blinkAnimator.SetTrigger("SimuEndMonster"); break;
			// Any type without its own case, DEFAULT included, plays the generic blink sound and
			// the "Default" trigger.
			default:                             GameController.GetInstance().PlayGlobalSound("Play_placeTransition_blink", false); blinkAnimator.SetTrigger("Default"); break;
    }
  }

  //<summary>
  //Force animation to stop
  //</summary>
  public void Stop() {
    gameObject.SetActive(false);
    // Neutral values are applied right away, so hiding the blink also puts Time.timeScale back to
    // 1 and the blur back to 0.
    blurIntensity = 0f;
		timeRate = 1f;
    UpdateBlurAndTime();
  }

  //<summary>
  //Update per frame
  //</summary>
  public void Loop() {
		UpdateBlurAndTime();
  }

	//<summary>
  //Update blur and time intensity according of animator
  //</summary>
	public void UpdateBlurAndTime() {
		GameController gameController = GameController.GetInstance();
    // When the inputs controller forces the time scale, this method leaves Time.timeScale and the
    // animator speed untouched and only updates the blur.
    if (! gameController.GetInputsController().ForceTimeScale()) {
      float baseTimeRate;

      if (gameController.GetPauseController().InPause()) {
        baseTimeRate = 1;
      } else {
        // The clamp keeps the time scale between 0.1 and 1. The animator speed is the inverse, so
        // the blink keeps its real-time pace. For example, a timeRate of 0.5 gives a timeScale of
        // 0.5 and an animator speed of 2, and a timeRate of 0 is clamped to 0.1 and gives a speed
        // of 10.
        baseTimeRate = Mathf.Clamp(timeRate, 0.1f, 1f);
        blinkAnimator.speed = 1f / baseTimeRate;
      }

      Time.timeScale = baseTimeRate;
    }

		// Blur is applied only in HIGH quality mode. Any other mode forces it to 0.
		if (gameController.GetPlateformController().GetQualityMode() == QualityController.QualityMode.HIGH) {
			gameController.GetCameraController().GetBlur().SetIntensity(blurIntensity);
		} else {
			gameController.GetCameraController().GetBlur().SetIntensity(0);
		}
	}

	//<summary>
  //Check if UI is playing
  //</summary>
	public bool IsActive() {
		return gameObject.activeSelf;
	}

  //<summary>
  //Call when cutoff screen is black and launch transition
  //</summary>
  public void OnScreenBlack() {
    GameController.GetInstance().GetUIController().cutoffUI.OnScreenBlack();
  }

  //<summary>
  //Call when animation is over
  //</summary>
  public void OnAnimationEnd() {
    GameController.GetInstance().GetUIController().cutoffUI.OnAnimationEnd();
  }

  //<summary>
  //Set triger for finish animation
  //</summary>
  public void LaunchTransition() {
    // This fires the animator's "End" trigger. The cutoff UI calls it once the target place has
    // loaded.
    blinkAnimator.SetTrigger("End");
  }
}
