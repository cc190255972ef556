using Steamworks;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void OptionsSurviveARestartAndApplyAtLaunch()
    {
        Boot.Start();
        AbstractPlateform plateform = AbstractPlateform.GetCurrentPlateform();
        AbstractOptions options = plateform.GetOptions();
        options.i18n = I18nType.GERMAN;
        options.SetVfx(3);
        options.SetMusic(4);
        options.SetVolume(5);
        options.SetRadar(2);
        options.SetSaturation(6);
        options.SetBrightness(7);
        options.SetHatching(0);
        options.SetQuality(1);
        options.SetWindowMode(1);
        options.SetWidth(1280);
        options.SetHeight(720);
        options.SetLock30FPS(true);
        // Marking the options dirty is what lets TrySaveOptions write them; without it the save
        // call leaves storage unchanged, which the next test relies on.
        options.SetNeedSave();
        options.TrySaveOptions(plateform.GetSaveManager());

        // Restarting drops everything in memory, so the asserts below can only pass if the values
        // came back from storage; the script accepts the EULA and gives launch time to apply the
        // options.
        GameHost.Start();
        Boot.Run("frames 10; accept; frames 60");
        options = AbstractPlateform.GetCurrentPlateform().GetOptions();
        Assert.Equal(I18nType.GERMAN, options.i18n);
        // Expected values are listed in the same order as the setters above, so each pair lines
        // up.
        Assert.Equal(new[] { 3, 4, 5, 2, 6, 7, 0, 1, 1, 1280, 720 }, new[] { options.GetVfx(), options.GetMusic(), options.GetVolume(), options.GetRadar(), options.GetSaturation(), options.GetBrightness(), options.GetHatching(), options.GetQuality(), options.GetWindowMode(), options.GetWidth(), options.GetHeight() });
        Assert.True(options.IsLock30FPS());
        // Music level 4 is expected to reach the sound engine as a MUSIC_Volume RTPC value of 20,
        // which proves the option is applied at launch and not only stored.
        Assert.Contains(new AkSoundEngine.Call("SetRTPCValue", "MUSIC_Volume", 20f, null), AkSoundEngine.calls);
        // Quality index 1 is expected to give the MEDIUM controller mode and Unity quality level
        // 1, and the saved size is expected to become the real screen size.
        Assert.Equal(QualityController.QualityMode.MEDIUM, GameController.GetInstance().GetPlateformController().GetQualityMode());
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
    }

    [Fact]
    public void OptionsAreClampedAndSavedOnlyWhenChanged()
    {
        Boot.Start();
        AbstractPlateform plateform = AbstractPlateform.GetCurrentPlateform();
        plateform.GetOptions().SetVfx(3);
        // No SetNeedSave here, so this save is expected to write nothing, which is why VFX reads
        // 20 and not 3 after the restart.
        plateform.GetOptions().TrySaveOptions(plateform.GetSaveManager());
        // Raw values go straight into PlayerPrefs, bypassing the setters, so only the loading code
        // can bring them back into range.
        PlayerPrefs.SetInt(AbstractOptions.LANGUAGE_KEY, 14);
        PlayerPrefs.SetInt(AbstractOptions.MUSIC_KEY, -4);
        PlayerPrefs.SetInt(AbstractOptions.RADAR_KEY, 9);
        PlayerPrefs.SetInt(AndroidOptions.HATCHING_KEY, 5);

        GameHost.Start();
        GameHost.Frames(10);
        AbstractOptions options = AbstractPlateform.GetCurrentPlateform().GetOptions();
        Assert.Equal(20, options.GetVfx());
        Assert.Equal(I18nType.POLISH, options.i18n);
        // The out-of-range inputs are expected to load as music -4 to 0, radar 9 to 2 and hatching
        // 5 to 1.
        Assert.Equal(new[] { 0, 2, 1 }, new[] { options.GetMusic(), options.GetRadar(), options.GetHatching() });
    }

    [Fact]
    public void SplashWaitsForSteamThenForTheEulaOfTheAccount()
    {
        // Steam starts as not ready; the flag is static and is set back to true in finally so
        // other tests see a signed-in account.
        SteamManager.Initialized = false;
        try
        {
            Boot.Start();
            SplashScreen splash = Object.FindObjectOfType<SplashScreen>();
            AbstractPlateform plateform = AbstractPlateform.GetCurrentPlateform();
            // This acceptance is made before any account exists.
            plateform.FlagEulaAccepted();
            Assert.True(plateform.IsEulaAccepted());
            // After 100 frames the EULA panel is still hidden and no place is loaded, so the
            // splash is expected to wait for Steam rather than go on.
            GameHost.Frames(100);
            Assert.False(splash.eula.activeSelf);
            Assert.Null(Object.FindObjectOfType<PlaceController>());

            // Signed in, the account has its own EULA to accept
            SteamManager.Initialized = true;
            GameHost.Frames(100);
            Assert.False(plateform.IsEulaAccepted());
            Assert.True(splash.eula.activeSelf);
            Assert.Null(Object.FindObjectOfType<PlaceController>());

            // Accepting the account's EULA is what finally lets the title place load.
            Boot.Run("accept; frames 60");
            Assert.True(plateform.IsEulaAccepted());
            Assert.True(GameController.GetInstance().GetPlaceController().IsOnTitleScreen());
        }
        finally
        {
            SteamManager.Initialized = true;
        }
    }

    [Fact]
    public void AchievementsMergeWithSteamAndUnlockThroughThePlatform()
    {
        // The Steam achievement list is shared static state, so it is emptied before and after the
        // test.
        SteamUserStats.achievements.Clear();
        try
        {
            Boot.Start();
            AbstractPlateform plateform = AbstractPlateform.GetCurrentPlateform();
            // The cache key includes the account name, so each account keeps its own achievement
            // string in PlayerPrefs.
            string cache = "COS_ACHIEVEMENTS_" + plateform.GetAccountName();
            PlayerPrefs.SetString(cache, "llllllllu");
            SteamUserStats.achievements.Add("END_GOOD");
            // A new game is expected to merge the cached string with Steam's list: END_BAD is
            // pushed to Steam, END_GOOD from Steam counts as unlocked, and the cached string is
            // rewritten.
            Boot.Run(Boot.NEW_GAME);
            Assert.Contains("END_BAD", SteamUserStats.achievements);
            Assert.True(plateform.IsUnlockAchievement(AchievementType.END_GOOD));
            Assert.Equal("lllllllluu" + new string('l', 15), PlayerPrefs.GetString(cache, ""));

            LanguageController languages = GameController.GetInstance().GetLanguageController();
            languages.GetLanguageData(LanguageType.DEVOTS).GetRuneData(0).SetState(RuneStateData.VALIDATED);
            // Validating the first DEVOTS rune and refreshing is expected to unlock
            // PROGRESS_FIRST_PAGE through the platform and update the start of the cached string.
            languages.RefreshAchievements(false);
            Assert.Contains("PROGRESS_FIRST_PAGE", SteamUserStats.achievements);
            Assert.StartsWith("ul", PlayerPrefs.GetString(cache, ""));
        }
        finally
        {
            SteamUserStats.achievements.Clear();
        }
    }

    [Fact]
    public void ConsoleOptionsFileComesBackThroughTheSaveManager()
    {
        Boot.Start();
        // A named PCSaveManager gives storage separate from the platform's, so the console options
        // are tested in isolation.
        AbstractSaveManager xboxSave = new PCSaveManager("xbox");
        XboxOneOptions xbox = new XboxOneOptions(I18nType.ENGLISH, xboxSave);
        Assert.False(xbox.IsEulaAccepted(""));
        xbox.i18n = I18nType.KOREAN;
        xbox.SetMusic(4);
        xbox.SetHatching(0);
        xbox.FlagEulaAccepted("", xboxSave);
        xbox.SaveAchivementsInfos("", "lu", xboxSave);
        // Rebuilding from the same save manager must read back the stored values; the ENGLISH
        // argument is expected not to override the stored KOREAN.
        xbox = new XboxOneOptions(I18nType.ENGLISH, xboxSave);
        Assert.Equal(I18nType.KOREAN, xbox.i18n);
        Assert.Equal(new[] { 4, 0 }, new[] { xbox.GetMusic(), xbox.GetHatching() });
        Assert.True(xbox.IsEulaAccepted(""));
        Assert.Equal("lu", xbox.LoadAchivementsInfos(""));

        // The Switch keeps one picture setting docked, one in hand
        AbstractSaveManager switchSave = new PCSaveManager("switch");
        SwitchOptions nintendo = new SwitchOptions(I18nType.ENGLISH, switchSave);
        nintendo.SetSaturation(7);
        // Saturation 7 was set at the starting resolution and 3 after the switch to 1280x720, so
        // two values are kept.
        Screen.SetResolution(1280, 720, true);
        nintendo.SetSaturation(3);
        nintendo.SetNeedSave();
        nintendo.TrySaveOptions(switchSave);
        nintendo.SaveAchivementsInfos("", "lu", switchSave);
        // Reloaded at 1280x720, the value read is the one stored for that resolution.
        nintendo = new SwitchOptions(I18nType.ENGLISH, switchSave);
        Assert.Equal(3, nintendo.GetSaturation());
        Assert.Equal("lu", nintendo.LoadAchivementsInfos(""));
        Screen.SetResolution(1920, 1080, true);
        // Changing the resolution alone switches which stored saturation is returned, with no
        // reload.
        Assert.Equal(7, nintendo.GetSaturation());
    }
}
