/*
 * Connects the PC build to the Steam client through Steamworks. Init runs InitSDK, which registers
 * the Steam callbacks and records the signed-in user's SteamID. That id gates the achievement and
 * controller queries through IsSdkInitialized, and it also names the save account, which is
 * remembered in PlayerPrefs for starts without Steam. Achievements are reconciled in both
 * directions between the local cache and Steam. The overlay callback feeds a one-shot pause
 * request. An XBOX controller guess is refined by asking Steam Input which pad is connected.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;


public class SteamPlateform : AbstractPCPlateform
{
    private const uint STEAM_APP_ID = 0u;
    private const string STEAM_STORE_URL = "https://store.steampowered.com/app/YOUR_APP_ID/Chants_of_Sennaar/";

    /// <summary>
    /// The callback handles are kept in fields so the registrations stay alive as long as this
    /// object does; Steamworks.NET unregisters a callback once its Callback object is collected.
    /// </summary>
    protected Callback<UserStatsReceived_t> synchroStatAchievement;
    protected Callback<UserStatsStored_t> saveStat;
    protected Callback<UserAchievementStored_t> saveAchievement;
    protected Callback<GameOverlayActivated_t> overlayCallback;
    protected Callback<SteamInputDeviceConnected_t> steamInputDeviceConnected;
    protected Callback<SteamInputDeviceDisconnected_t> steamInputDeviceDisconnected;
    protected Callback<SteamInputConfigurationLoaded_t> steamInputConfigurationLoaded;

    /// <summary>
    /// Decimal SteamID of the signed-in user, or empty when the SDK was not available; empty is the
    /// sentinel tested by GetAccountName, IsSdkInitialized and CanLaunchGame.
    /// </summary>
    private string steamUserId;

    /// <summary>
    /// Set by the overlay callback and cleared when NeedForcePause reads it.
    /// </summary>
    private bool overlayActivated;

    protected override void Init()
    {
        InitSDK();
        
        // Options are built over PlayerPrefs, with the platform default language passed in.
        options = new PlayerPrefOptions(GetDefaultLanguage());
    }

    /// <summary>
    /// CanLaunchGame can call this again. When SteamManager is not initialized it leaves
    /// steamUserId empty, so the callers treat Steam as unavailable.
    /// </summary>
    private void InitSDK()
    {
        if (SteamManager.Initialized)
        {
            synchroStatAchievement = Callback<UserStatsReceived_t>.Create(OnSynchroStatAchievement);
            saveStat = Callback<UserStatsStored_t>.Create(OnSaveStat);
            saveAchievement = Callback<UserAchievementStored_t>.Create(OnSaveAchievement);
            overlayCallback = Callback<GameOverlayActivated_t>.Create(OnOverlayCallback);
            // Cleared on each (re)initialization so that an earlier overlay event cannot trigger a
            // pause.
            overlayActivated = false;

            // The 64-bit SteamID becomes its decimal string; for example, 76561198000000000 gives
            // the account name Steam_76561198000000000.
            steamUserId = SteamUser.GetSteamID().m_SteamID.ToString().Trim();
            
            // Device connect and disconnect callbacks are enabled only when Steam Input starts;
            // the three input callbacks below are registered either way.
            if (SteamInput.Init(false))
                SteamInput.EnableDeviceCallbacks();
            steamInputDeviceConnected = Callback<SteamInputDeviceConnected_t>.Create(OnSteamInputDeviceConnected);
            steamInputDeviceDisconnected = Callback<SteamInputDeviceDisconnected_t>.Create(OnSteamInputDeviceDisconnected);
            steamInputConfigurationLoaded = Callback<SteamInputConfigurationLoaded_t>.Create(OnSteamInputConfigurationLoaded);
        } else {
            steamUserId = "";
        }
    }



    /// <summary>
    /// Prefixes the SteamID with Steam_ so the save account name marks its platform; returns empty
    /// when no Steam user is known.
    /// </summary>
    public override string GetAccountName()
    {
        if (steamUserId.Equals(""))
            return "";
        else
            return "Steam_" + steamUserId;
    }

    /// <summary>
    /// Merges local and Steam achievement state. An achievement held locally but not on Steam is
    /// pushed with SetAchievement, and one held on Steam but not locally is copied into
    /// achievementCache. Returns true only when the local cache changed and needs saving. Without
    /// the SDK nothing happens and false is returned.
    /// </summary>
    protected override bool LoadAllAchievementsInSdk()
    {
        bool needSaveAchievement = false;
        if (IsSdkInitialized())
        {
            bool needStoreStats = false;
            // ACHIVEMENTS must hold a name for every achievementCache index, in the same order.
            for(int i = 0; i < achievementCache.Length; i++)
            {
                // A failed query counts as not unlocked, so a local unlock is pushed again rather
                // than lost.
                if (!SteamUserStats.GetAchievement(ACHIVEMENTS[i], out bool hasAchievement))
                    hasAchievement = false;
                if (achievementCache[i])
                {
                    if (!hasAchievement)
                    {
                        SteamUserStats.SetAchievement(ACHIVEMENTS[i]);
                        needStoreStats = true;
                    }
                }
                else if (hasAchievement)
                {
                    achievementCache[i] = hasAchievement;
                    needSaveAchievement = true;
                }
            }
            
            // One StoreStats commits all pushed achievements instead of one call per achievement.
            if (needStoreStats)
                SteamUserStats.StoreStats();
        }
        return needSaveAchievement;
    }

    /// <summary>
    /// Requires both a recorded user id and a live SteamManager.
    /// </summary>
    private bool IsSdkInitialized()
    {
        return !steamUserId.Equals("") && SteamManager.Initialized;
    }

    /// <summary>
    /// Without a Steam user, the account name last stored in PlayerPrefs is reused so the same
    /// saves are found, or empty if none was ever stored. With a user, that name is stored for next
    /// time.
    /// </summary>
    protected override AbstractSaveManager GetDefaultSaveManager()
    {
        string accountName = GetAccountName();
        if (accountName.Equals(""))
        {
            return new PCSaveManager(PlayerPrefs.GetString("PREVIOUS_STEAM_ACCOUNT", ""));
        }
        else
        {
            PlayerPrefs.SetString("PREVIOUS_STEAM_ACCOUNT", accountName);
            return new PCSaveManager(accountName);
        }
    }

    public void OnSynchroStatAchievement(UserStatsReceived_t callback)
    {
    }

    public void OnSaveStat(UserStatsStored_t callback)
    {
    }

    public void OnSaveAchievement(UserAchievementStored_t callback)
    {
    }

    /// <summary>
    /// m_bActive is 1 when the overlay opens and 0 when it closes.
    /// </summary>
    public void OnOverlayCallback(GameOverlayActivated_t callback)
    {
        overlayActivated = callback.m_bActive == 1;
    }

    public void OnSteamInputDeviceConnected(SteamInputDeviceConnected_t callback)
    {
    }

    public void OnSteamInputDeviceDisconnected(SteamInputDeviceDisconnected_t callback)
    {
    }

    public void OnSteamInputConfigurationLoaded(SteamInputConfigurationLoaded_t callback)
    {
    }

    /// <summary>
    /// Unlocks and commits at once. The enum value indexes ACHIVEMENTS, so the enum order must
    /// match the array. Does nothing without the SDK.
    /// </summary>
    protected override void UnlockAchievementInSDK(AchievementType achievementType)
    {
        if (IsSdkInitialized())
        {
            SteamUserStats.SetAchievement(ACHIVEMENTS[(int)achievementType]);
            SteamUserStats.StoreStats();
        }
    }
    
    /// <summary>
    /// Reports an overlay opening once: the flag is cleared on read, so later calls return false
    /// until the overlay opens again.
    /// </summary>
    public override bool NeedForcePause()
    {
        if (overlayActivated)
        {
            overlayActivated = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public override AbstractOptions GetOptions()
    {
        return options;
    }

    /// <summary>
    /// A raw XBOX result is checked against Steam Input's view of the connected pad and mapped to
    /// PS or NINTENDO for those families. Every other raw result, and any other Steam input type,
    /// passes through unchanged.
    /// </summary>
    public override InputsController.ControllerType GetControllerType(Rewired.Player player, Place currentPlace)
    {
        InputsController.ControllerType controllerType = GetControllerTypeRaw(player, currentPlace);
        if(controllerType == InputsController.ControllerType.XBOX)
        {
            if(IsSdkInitialized())
            {
                ESteamInputType inputType = ESteamInputType.k_ESteamInputType_Unknown;
                // Sixteen slots is Steam Input's maximum controller count; only the first handle
                // is inspected.
                InputHandle_t[] inputHandles = new InputHandle_t[16];
                SteamInput.GetConnectedControllers(inputHandles);
                inputType = SteamInput.GetInputTypeForHandle(inputHandles[0]);
                switch (inputType)
                {
                    case ESteamInputType.k_ESteamInputType_PS3Controller:
                    case ESteamInputType.k_ESteamInputType_PS4Controller:
                    case ESteamInputType.k_ESteamInputType_PS5Controller:
                        return InputsController.ControllerType.PS;

                    case ESteamInputType.k_ESteamInputType_SwitchJoyConPair:
                    case ESteamInputType.k_ESteamInputType_SwitchJoyConSingle:
                    case ESteamInputType.k_ESteamInputType_SwitchProController:
                        return InputsController.ControllerType.NINTENDO;
                }
            }
        }
        return controllerType;
    }

    public override bool ReduceHatching()
    {
        return false;
    }

    public override bool HasTouch()
    {
        return false;
    }

    public override bool HasOptionVideo()
    {
        return true;
    }

    /// <summary>
    /// Retries InitSDK while no Steam user is known, so a game started before Steam was ready can
    /// launch once it is; returns whether a user id was obtained.
    /// </summary>
    public override bool CanLaunchGame()
    {
        if (steamUserId.Equals(""))
        {
            InitSDK();
            return !steamUserId.Equals("");
        }
        else
        {
            return true;
        }
    }

    public override void Loop()
    {
        // The only per-frame work on this platform is the physics step update.
        UpdatePhysicStep();
    }

    public override bool IsLoggedOnSplashScreen()
    {
        return true;
    }

    /// <summary>
    /// Opens the store page in the Steam overlay; if that call throws, the store URL is opened in
    /// the system browser instead.
    /// </summary>
    public override void GetFullVersion()
    {
        try
        {
            SteamFriends.ActivateGameOverlayToStore(new AppId_t(STEAM_APP_ID), EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
        }
        catch (Exception)
        {
            Application.OpenURL(STEAM_STORE_URL);
        }
    }

    public override void OnSplashScreenEnd()
    {
    }

    /// <summary>
    /// The account name and avatar widgets are hidden on this platform.
    /// </summary>
    public override void DisplayAccountInfo(Text accountName, RawImage accountImage)
    {
        accountName.gameObject.SetActive(false);
        accountImage.gameObject.SetActive(false);
    }
}
