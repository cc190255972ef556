/*
 * Answers the game's platform queries for the Xbox build. Most capability checks return fixed
 * values, the default language maps from the system language with English as fallback, and the
 * save manager comes from the base class. Init sets the console flags and builds the options,
 * which OnSplashScreenEnd builds again. GetControllerType shows or hides the unplugged-controller
 * screen as a side effect. Loop runs deferred work: journal feedback and save after keyboard
 * input, and clearing the virtual keyboard flag once the journal closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class XboxOnePlateform : AbstractPlateform
{
	/// <summary>
	/// Shown as the account name; Init leaves it empty.
	/// </summary>
	private string userTag;
	private bool needLaunchKeyboardFeedBack;
	/// <summary>
	/// Console generation flags read by GetGenerationLevel; Init sets only the Series X flag.
	/// </summary>
	private bool isXboxOneS;
	private bool isXboxSeriesX;
	private bool gdkInitialized;
	private bool onVirtualKeyboard;
	private bool needLoadPlayerImg;
	private byte[] playerImg;

	protected override void Init()
	{
		needLaunchKeyboardFeedBack = false;
		onVirtualKeyboard = false;
		needLoadPlayerImg = false;
		playerImg = null;

		gdkInitialized = true;
		isXboxSeriesX = true;
		isXboxOneS = false;

		userTag = "";

		options = new XboxOneOptions(GetDefaultLanguage(), GetSaveManager());
	}

	public override string GetAccountName()
	{
		return userTag;
	}

	protected override bool LoadAllAchievementsInSdk()
	{
		return false;
	}

	protected override AbstractSaveManager GetDefaultSaveManager()
	{
		return new PCSaveManager("");
	}

	public override InputsController CreateInputController(Cursors cursors, Camera mainCamera)
	{
		return new PadController(cursors, mainCamera);
	}

	/// <summary>
	/// With at least one joystick on the player, the unplugged screen is hidden. With none, it is
	/// shown unless the main menu is waiting for a button press. The returned type is XBOX either
	/// way.
	/// </summary>
	public override InputsController.ControllerType GetControllerType(Player player, Place currentPlace)
	{
		GameController gameController = GameController.GetInstance();
		UnpluggedUI unpluggedUI = gameController.GetUIController().unpluggedUI;

		if (player.controllers.Joysticks.Count > 0)
		{
			if (unpluggedUI.IsOpen())
			{
				unpluggedUI.Hide();
			}
		}
		else if (!unpluggedUI.IsOpen() && !gameController.GetUIController().mainMenu.WaitPressButton())
		{
			unpluggedUI.Show();
		}

		return InputsController.ControllerType.XBOX;
	}

	public override void Clear()
	{
	}

	public override bool OpenVirtualKeyboard(RuneData runeData)
	{
		return false;
	}

	public override QualityController.QualityMode GetQualityMode()
	{
		return QualityController.QualityMode.HIGH;
	}

	/// <summary>
	/// Spanish maps to the European variant; any language not listed falls back to English.
	/// </summary>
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
		}

		return I18nType.ENGLISH;
	}

	public override bool CanQuitApplication()
	{
		return false;
	}

	public override bool CanSwitchControllerType()
	{
		return false;
	}

	protected override void UnlockAchievementInSDK(AchievementType achievementType)
	{
	}

	public override bool NeedForcePause()
	{
		return false;
	}

	public override AbstractOptions GetOptions()
	{
		return options;
	}

	public override bool ReduceHatching()
	{
		return false;
	}

	public override bool HasTouch()
	{
		return false;
	}

	public static bool IsDocked()
	{
		return false;
	}

	public override bool HasOptionVideo()
	{
		return false;
	}

	public override bool CanLoadPlaceAsync()
	{
		return false;
	}

	public override int GetControllerImageId(Player player)
	{
		return 1;
	}

	public override void UpdateImageOptionsSwitchPitcos(Image handheld, Image tabletopImg, Image docked)
	{
	}

	/// <summary>
	/// The game may start only once the save manager reports itself initialised.
	/// </summary>
	public override bool CanLaunchGame()
	{
		return gdkInitialized && GetSaveManager().IsInitialized();
	}

	/// <summary>
	/// The keyboard feedback request is handled once: feedback plays only if the journal is open,
	/// but the journal save is tried either way before the flag clears.
	/// </summary>
	public override void Loop()
	{
		if (needLaunchKeyboardFeedBack)
		{
			GameController gameController = GameController.GetInstance();
			Journal journal = gameController.GetJournal();

			if (journal.IsOpened())
			{
				journal.feedBack.Launch();
				gameController.PlayGlobalSound("Play_virtualKB_validate", false);
			}

			gameController.GetPlaceController().GetGameSave().TrySaveJournal();
			needLaunchKeyboardFeedBack = false;
		}

		if (onVirtualKeyboard && !GameController.GetInstance().GetJournal().IsOpened())
		{
			onVirtualKeyboard = false;
		}

		if (needLoadPlayerImg)
		{
			needLoadPlayerImg = false;
		}
	}

	/// <summary>
	/// With IsDemo returning false here, this yields false.
	/// </summary>
	public override bool NeedReloadAllOnBackTitle()
	{
		return IsDemo() && GetDemoNbRunes() >= 0;
	}

	public override void OnSplashScreenEnd()
	{
		options = new XboxOneOptions(GetDefaultLanguage(), GetSaveManager());
	}

	public override bool IsOnVirtualKeyboard()
	{
		return onVirtualKeyboard;
	}

	public override void OpenWebUrl(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Series X takes priority over One S; with Init's values this gives GEN9.
	/// </summary>
	public override QualityController.GenerationLevel GetGenerationLevel()
	{
		if (isXboxSeriesX)
		{
			return QualityController.GenerationLevel.GEN9;
		}
		else if (isXboxOneS)
		{
			return QualityController.GenerationLevel.GEN8_LOW;
		}
		else
		{
			return QualityController.GenerationLevel.GEN8;
		}
	}

	public override void ResetVirtualKeyboard()
	{
	}

	public override void SetCursorVisibility(bool newVisibility)
	{
	}

	public override I18nPlateformType GetI18nPlateformType()
	{
		return I18nPlateformType.XBOX;
	}

	public override bool IsLoggedOnSplashScreen()
	{
		return true;
	}

	public override bool UseGenericPadForUnpluggedUI()
	{
		return false;
	}

	/// <summary>
	/// Both widgets are shown even without a picture. Texture2D.LoadImage resizes the 1x1 texture
	/// to the decoded image, and point filtering keeps its pixels sharp.
	/// </summary>
	public override void DisplayAccountInfo(Text accountName, RawImage accountImage)
	{
		accountName.gameObject.SetActive(true);
		accountImage.gameObject.SetActive(true);

		accountName.text = userTag;
		if (playerImg != null)
		{
			Texture2D playerTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			playerTexture.filterMode = FilterMode.Point;
			playerTexture.LoadImage(playerImg);
			accountImage.texture = playerTexture;
		}
	}

	/// <summary>
	/// Forwards shutdown to the save manager's OnEnd.
	/// </summary>
	public void OnApplicationQuit()
	{
		GetSaveManager().OnEnd();
	}

	public override void SetQualityLevel(int qualityLevel)
	{
	}

	/// <summary>
	/// Retrying achievement unlocks is allowed outside the demo.
	/// </summary>
	public override bool CanRetryUnlockAchievements()
	{
		return !IsDemo();
	}

	public override bool IsDemo()
	{
		return false;
	}

	public override void GetFullVersion()
	{
	}
}
