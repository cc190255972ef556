/*
 * Base PC platform. It builds the mouse or pad input controller and maps the quality option and
 * the system language to game enums. It also reads the connected pad's name to pick a controller
 * type, image id and Sony light-bar colour, and hides or shows the unplugged-controller screen.
 * UpdatePhysicStep tracks a smoothed frame rate and sets the physics step to match it. That
 * smoothed rate also feeds SetQualityLevel. CreateInputController must run first, because it
 * resets the smoothing state and records the default physics step that is later restored.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Rewired.ControllerExtensions;

public abstract class AbstractPCPlateform : AbstractPlateform
{
	/// <summary>
	/// Resets the light colour and smoothing state, captures the current fixedDeltaTime as the
	/// default to restore later, and sets the target frame rate to FPS_CAP. When a TestLauncher
	/// exists, it is destroyed and a mouse controller is returned regardless of
	/// defaultControllerType.
	/// </summary>
	public override InputsController CreateInputController(Cursors cursors, Camera mainCamera)
	{
		var testLauncher = FindObjectOfType<TestLauncher>();
		previousColor = Color.white;
		smoothFPS = 0;
		defaultPhysicStep = Time.fixedDeltaTime;
		Application.targetFrameRate = FPS_CAP;
		if (testLauncher == null)
        {
            if (defaultControllerType == InputsController.ControllerType.MOUSE)
            {
                return new MouseController(cursors, mainCamera);
            }
            else
            {
                return new PadController(cursors, mainCamera);
            }
		} else {
			Destroy(testLauncher);
			return new MouseController(cursors, mainCamera);
		}
	}

	public override QualityController.QualityMode GetQualityMode() {
		// Quality 0 maps to LOW and 1 to MEDIUM. Every other value, negatives included, maps to
		// HIGH.
		switch (GetOptions().GetQuality())
		{
			case 0:
				return QualityController.QualityMode.LOW;
			case 1:
				return QualityController.QualityMode.MEDIUM;
			default:
				return QualityController.QualityMode.HIGH;
		}
	}

	public override void Clear()
	{
	}

	public override bool OpenVirtualKeyboard(RuneData runeData)
	{
		return false;
	}

	public override I18nType GetDefaultLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.French:
				return I18nType.FRENCH;
			case SystemLanguage.Spanish:
				return I18nType.SPANISH_EUROPEAN;
			case SystemLanguage.Portuguese:
				return I18nType.PORTUGUESE;
			case SystemLanguage.German:
				return I18nType.GERMAN;
			case SystemLanguage.Italian:
				return I18nType.ITALIAN;
			case SystemLanguage.ChineseSimplified:
				return I18nType.CHINESE_SIMPLIFIED;
			case SystemLanguage.ChineseTraditional:
				return I18nType.CHINESE_TRADITIONAL;
			case SystemLanguage.Japanese:
				return I18nType.JAPANESE;
			case SystemLanguage.Korean:
				return I18nType.KOREAN;
			case SystemLanguage.Russian:
				return I18nType.RUSSIAN;
			case SystemLanguage.Czech:
				return I18nType.CZESH;
			case SystemLanguage.Polish:
				return I18nType.POLISH;
			default:
				return I18nType.ENGLISH;
		}
	}

	public override bool CanQuitApplication()
	{
		return true;
	}

	public override bool CanSwitchControllerType()
	{
		return true;
	}

	/// <summary>
	/// Every branch inside the loop returns, so only the first joystick is examined. Names are
	/// compared in upper case: "SONY" gives PS, "NINTENDO" gives NINTENDO, and any other name gives
	/// XBOX. Finding a pad hides the unplugged screen.
	/// </summary>
	protected InputsController.ControllerType GetControllerTypeRaw(Player player, Place currentPlace) {
		var controller = GameController.GetInstance();
		var unpluggedUI = controller.GetUIController().unpluggedUI;
		foreach (Joystick joystick in player.controllers.Joysticks) {
			string brandName = joystick.name.ToUpper();
			if (brandName.Contains("SONY")) {
				// If the unplugged screen was open, the pad was just reconnected, so the light is
				// repainted even when the colour has not changed.
				bool changeOption = unpluggedUI.IsOpen();
				if (changeOption) {
					unpluggedUI.Hide();
				}
				if (currentPlace != null) {
					var extension = joystick.GetExtension<DualSenseExtension>();
					Color placeColor;
					if (extension == null) {
						placeColor = controller.GetPlaceController().levelDefinition.GetPlaceColors(currentPlace).psColor;
					} else {
						placeColor = controller.GetPlaceController().levelDefinition.GetPlaceColors(currentPlace).ps5Color;
					}
					if (previousColor != placeColor || changeOption) {
						if (extension == null) {
							var ds4Extension = joystick.GetExtension<IDualShock4Extension>();
							// With no usable light extension, the colour is reset to white so the
							// next call tries again.
							if (ds4Extension == null) {
								previousColor = Color.white;
							} else {
								ds4Extension.SetLightColor(placeColor);
								previousColor = placeColor;
							}
						} else {
							extension.SetLightColor(placeColor);
							previousColor = placeColor;
						}
					}
				} else {
					previousColor = Color.white;
				}
				return InputsController.ControllerType.PS;
			} else if (brandName.Contains("NINTENDO")) {
				if (unpluggedUI.IsOpen()) {
					unpluggedUI.Hide();
				}
				return InputsController.ControllerType.NINTENDO;
			} else {
				if (unpluggedUI.IsOpen()) {
					unpluggedUI.Hide();
				}
				return InputsController.ControllerType.XBOX;
			}
		}
		// No joystick: show the unplugged screen unless it is already open or the main menu is
		// waiting for a button press. Resetting the colour makes the light repaint on reconnect.
		// XBOX is returned as the fallback type.
		if (!unpluggedUI.IsOpen() && !controller.GetUIController().mainMenu.WaitPressButton())
		{
			unpluggedUI.Show();
			previousColor = Color.white;
		}
		return InputsController.ControllerType.XBOX;
	}

	public override bool CanLoadPlaceAsync() {
		return true;
	}

	/// <summary>
	/// Uses the same first-joystick rule: 7 for a DualSense, 2 for other Sony pads, 3 for Nintendo,
	/// and 1 for any other pad or none.
	/// </summary>
	public override int GetControllerImageId(Player player)
	{
		foreach (Joystick joystick in player.controllers.Joysticks) {
			string brandName = joystick.name.ToUpper();
			if (brandName.Contains("SONY")) {
				var extension = joystick.GetExtension<DualSenseExtension>();
				return extension == null ? 2 : 7;
			} else if (brandName.Contains("NINTENDO")) {
				return 3;
			} else {
				return 1;
			}
		}
		return 1;
	}

	public override void UpdateImageOptionsSwitchPitcos(Image handheld, Image tabletopImg, Image docked)
	{
		handheld.gameObject.SetActive(false);
		tabletopImg.gameObject.SetActive(false);
		docked.gameObject.SetActive(false);
	}

	public override bool NeedReloadAllOnBackTitle()
	{
		// && binds tighter than ||. With IsDemo false as defined here, the result depends only on
		// whether the quality mode is not LOW.
		return this.IsDemo() && this.GetDemoNbRunes() >= 0 || GameController.GetInstance().GetPlateformController().GetQualityMode() != QualityController.QualityMode.LOW;
	}

	public override bool IsOnVirtualKeyboard()
	{
		return false;
	}

	public override void OpenWebUrl(string url) {
		Application.OpenURL(url);
	}

	public override QualityController.GenerationLevel GetGenerationLevel() {
		return QualityController.GenerationLevel.GEN9;
	}

	public override void ResetVirtualKeyboard() {		
	}
	
	public override void SetCursorVisibility(bool newVisibility) {
		Cursor.visible = newVisibility;
	}

	public override I18nPlateformType GetI18nPlateformType()
	{
		return I18nPlateformType.PC;
	}

	public override bool UseGenericPadForUnpluggedUI()
	{
		return false;
	}

	public override void SetQualityLevel(int qualityLevel)
	{
		// While the smoothed frame rate is above FPS_CAP, level 2 is used instead of the requested
		// level.
		if (smoothFPS > FPS_CAP)
		{
			QualitySettings.SetQualityLevel(2);
		}
		else
		{
			QualitySettings.SetQualityLevel(qualityLevel);
		}
	}

	public override bool CanRetryUnlockAchievements()
	{
		return !this.IsDemo();
	}

	public override bool IsDemo()
	{
		return false;
	}

	/// <summary>
	/// Target frame rate set at input creation, also the threshold checked in SetQualityLevel.
	/// </summary>
	private static int FPS_CAP = 540;
	private Color previousColor;
	/// <summary>
	/// Exponentially smoothed frames per second, updated only by UpdatePhysicStep.
	/// </summary>
	private float smoothFPS;
	/// <summary>
	/// fixedDeltaTime captured in CreateInputController; restored when the smoothed rate drops to
	/// 100 or below.
	/// </summary>
	private float defaultPhysicStep;
	
	protected void UpdatePhysicStep()
	{
		var controller = GameController.GetInstance();
		// Skipped while the cutoff UI is in transition, so those frames do not affect the smoothed
		// rate.
		if (controller != null && !controller.GetUIController().cutoffUI.IsOnTransition())
		{
			float deltaTime = Time.deltaTime;
			float fps = 1/Time.deltaTime;
			// The blend factor is deltaTime × 0.2, so the average moves slowly. At 200 fps
			// (deltaTime 0.005) each frame moves it only 0.1% of the way toward the new value.
			this.smoothFPS = Mathf.Lerp(this.smoothFPS, fps, deltaTime * 0.2f);
			if (this.smoothFPS > 100) {
				// Compares the smoothed rate with the physics rate. With fixedDeltaTime 0.02 (50
				// Hz) and a smoothed 240 fps, the gap is 190, which is over 100. The physics step
				// is then set to this frame's delta, and the quality level is refreshed.
				var diff = Mathf.Abs((this.smoothFPS) - (1/Time.fixedDeltaTime));
				if (diff < -200 || diff > 100)
				{
					Time.fixedDeltaTime = deltaTime;
					this.options.RefreshFPS(this);
				}
			}
			else if (this.defaultPhysicStep != Time.fixedDeltaTime)
			{
				Time.fixedDeltaTime = this.defaultPhysicStep;
				this.options.RefreshFPS(this);
			}
		}
	}
}
