/*
 * Provides the per-platform layer the game talks to: concrete subclasses answer capability
 * questions (touch, quitting, async loading, controller type, quality) and supply options, save
 * manager and input controller. GetCurrentPlateform returns the single instance, creating it on
 * first use and calling the subclass Init, which must set the options field. OnGameLaunched then
 * sets up resolution and loads achievements. Achievements are cached as one bool per ACHIVEMENTS
 * entry and persisted through the options object as a string of 'u' and 'l' characters, one per
 * index, keyed by account name. Demo builds skip all achievement loading, unlocking and saving.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractPlateform : MonoBehaviour
{
	protected AbstractOptions options;
	/// <summary>
	/// Indexed by (int)AchievementType, so each enum value must stay below ACHIVEMENTS.Length or
	/// lookups throw IndexOutOfRangeException.
	/// </summary>
	protected bool[] achievementCache;
	protected InputsController.ControllerType defaultControllerType;
	private AbstractSaveManager saveManager;
	/// <summary>
	/// -1 marks "no demo rune count"; set to -1 at creation and on each launch, replaced by
	/// SetEndGameInfos.
	/// </summary>
	private int nbDemoRunes;

	/// <summary>
	/// Only its length is used here, to size achievementCache; entry order matches the persisted
	/// character order.
	/// </summary>
	protected static string[] ACHIVEMENTS = new string[] {
		"PROGRESS_FIRST_PAGE",
		"PROGRESS_N1",
		"PROGRESS_N2",
		"PROGRESS_N3",
		"PROGRESS_N4",
		"PROGRESS_N5",
		"PROGRESS_HALF_RUNES",
		"PROGRESS_ALL_RUNES",
		"END_BAD",
		"END_GOOD",
		"META_FIRST_LINK",
		"META_HALF_LINK",
		"META_ALL_LINK",
		"META_ALL_TERMINAL",
		"META_RESULT_1-4",
		"META_RESULT_1-2",
		"META_RESULT_1-3",
		"META_RESULT_2-3",
		"META_RESULT_2-4",
		"META_RESULT_3-4",
		"OPTIONNAL_PREACHER",
		"OPTIONNAL_BELL",
		"OPTIONNAL_WEAPONS",
		"OPTIONNAL_GAMES",
		"OPTIONNAL_AIRLINES"
	};

	protected abstract bool LoadAllAchievementsInSdk();
	public  abstract string GetAccountName();
	protected abstract void Init();
	public abstract void SetQualityLevel(int qualityLevel);
	public abstract void Loop();
	public abstract InputsController CreateInputController(Cursors cursors, Camera mainCamera);
	public abstract InputsController.ControllerType GetControllerType(Player player, Place currentPlace);
	public abstract QualityController.QualityMode GetQualityMode();
	public abstract QualityController.GenerationLevel GetGenerationLevel();
	public abstract void Clear();
	public abstract bool OpenVirtualKeyboard(RuneData runeData);
	public abstract I18nType GetDefaultLanguage();
	public abstract bool IsLoggedOnSplashScreen();
	protected abstract AbstractSaveManager GetDefaultSaveManager();
	public abstract bool CanQuitApplication();
	public abstract bool CanSwitchControllerType();
	protected abstract void UnlockAchievementInSDK(AchievementType achievementType);
	public abstract bool NeedForcePause();
	public abstract AbstractOptions GetOptions();
	public abstract bool ReduceHatching();
	public abstract bool HasTouch();
	public abstract bool HasOptionVideo();
	public abstract bool CanLoadPlaceAsync();
	public abstract int GetControllerImageId(Player player);
	public abstract void UpdateImageOptionsSwitchPitcos(Image handheld, Image tabletopImg, Image docked);
	public abstract bool NeedReloadAllOnBackTitle();
	public abstract bool CanLaunchGame();
	public abstract void OnSplashScreenEnd();
	public abstract bool IsOnVirtualKeyboard();
	public abstract void OpenWebUrl(string url);
	public abstract void ResetVirtualKeyboard();
	public abstract void SetCursorVisibility(bool newVisibility);
	public abstract I18nPlateformType GetI18nPlateformType();
	public abstract bool UseGenericPadForUnpluggedUI();
	public abstract void DisplayAccountInfo(Text accountName, RawImage accountImage);
	public abstract bool CanRetryUnlockAchievements();
	public abstract bool IsDemo();
	public abstract void GetFullVersion();

	/// <summary>
	/// Each character of the stored string maps to the same index: only 'u' means unlocked, and any
	/// other character or missing position means locked. For example, stored "ul" with 25 entries
	/// gives index 0 true and indexes 1 to 24 false.
	/// </summary>
	protected void LoadAllAchievements()
	{
		if (!this.IsDemo()) {
			var achievementsState = this.options.LoadAchivementsInfos(this.GetAccountName()).ToCharArray();
			for (int i = 0; i < this.achievementCache.Length; i++)
			{
				if (i < achievementsState.Length) {
					this.achievementCache[i] = achievementsState[i] == 'u';
				} else {
					this.achievementCache[i] = false;
				}
			}
			// A true result from the SDK load means the cache changed, so it is written back to
			// storage.
			if (this.LoadAllAchievementsInSdk()) {
				this.SaveAchievements();
			}
		}
	}

	public void OnGameLaunched()
	{
		// Reset before loading so a count left over from an earlier run is not reported.
		this.nbDemoRunes = -1;
		this.GetOptions().InitResolutionAndFPS(this);
		this.LoadAllAchievements();
	}

	/// <summary>
	/// Created lazily on first request and reused afterwards.
	/// </summary>
	public AbstractSaveManager GetSaveManager()
	{
		if (this.saveManager == null)
		{
			this.saveManager = this.GetDefaultSaveManager();
		}
		return this.saveManager;
	}

	/// <summary>
	/// Reads the cache only and does not check IsDemo, so in a demo it reflects whatever the cache
	/// holds.
	/// </summary>
	public bool IsUnlockAchievement(AchievementType achievementType)
	{
		return this.achievementCache[(int)achievementType];
	}

	public void UnlockAchievement(AchievementType achievementType)
	{
		if (!this.IsDemo()) {
			// Already-unlocked achievements return early, so the SDK and storage are touched once
			// per achievement.
			if (!this.achievementCache[(int)achievementType])
			{
				this.achievementCache[(int)achievementType] = true;
				this.UnlockAchievementInSDK(achievementType);
				this.SaveAchievements();
			}
		}
	}

	/// <summary>
	/// Encodes the cache in index order, e.g. [true, false, true] becomes "ulu", the format
	/// LoadAllAchievements reads back.
	/// </summary>
	protected void SaveAchievements()
	{
		if (!this.IsDemo()) {
			var achievementsState = "";
			foreach(var state in this.achievementCache) {
				if (state) {
					achievementsState += "u";
				} else {
					achievementsState += "l";
				}
			}
			options.SaveAchivementsInfos(this.GetAccountName(), achievementsState, this.saveManager);
		}
	}

	public static AbstractPlateform GetCurrentPlateform()
	{
		// Reuses any existing instance in the scene. Otherwise it builds one on a new object and
		// fills the cache, controller type and demo count before Init, then keeps the object
		// across scene loads.
		var plateform = FindObjectOfType<AbstractPlateform>();
		if (plateform == null)
		{
			var plateformManagerObject = new GameObject("PlateformManager");
			plateform = plateformManagerObject.AddComponent<SteamPlateform>();
			plateform.achievementCache = new bool[AbstractPlateform.ACHIVEMENTS.Length];
			for (int i = 0; i < plateform.achievementCache.Length; i++)
			{
				plateform.achievementCache[i] = false;
			}
			plateform.defaultControllerType = InputsController.ControllerType.MOUSE;
			plateform.nbDemoRunes = -1;
			plateform.Init();
			DontDestroyOnLoad(plateformManagerObject);
		}
		return plateform;
	}

	public bool IsEulaAccepted()
	{
		return this.options.IsEulaAccepted(this.GetAccountName());
	}

	public void FlagEulaAccepted()
	{
		this.options.FlagEulaAccepted(this.GetAccountName(), this.saveManager);
	}

	public void SetEndGameInfos(int newDemoNbRunes, InputsController.ControllerType newDefaultControllerType)
	{
		this.nbDemoRunes = newDemoNbRunes;
		this.defaultControllerType = newDefaultControllerType;
	}
	
	/// <summary>
	/// Outside a demo this is always -1, whatever SetEndGameInfos stored.
	/// </summary>
	public int GetDemoNbRunes()
	{
		if (this.IsDemo())
		{
			return this.nbDemoRunes;
		}
		else
		{
			return -1;
		}
	}
}
