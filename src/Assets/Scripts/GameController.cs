/*
 * Boots a game session and then drives the per-frame loops of the other game systems. Init unloads
 * any splash or reload scene and registers this object as the static instance. It then builds the
 * quality, pause, input, journal and inventory objects from the platform and asset bundle
 * templates. After that it either shows the title screen camera with the main menu, or spawns the
 * player at the start portal. Update runs one exclusive mode each frame (journal, inventory, pause
 * or gameplay), then shared shader, pause, platform and controller-switch work; LateUpdate and
 * FixedUpdate forward late and physics loops in a fixed order. GetInstance returns null until Init
 * runs, and ClearGameController tears everything down and clears it again.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.AI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Threading;
using Rewired;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Minimum gap in seconds between two hover sounds; Update counts lastOverTime down toward and
    /// past zero, and PlayGlobalSound only plays a hover sound once it is at or below zero.
    /// </summary>
    private const float TIME_BTW_OVER_MIN = 0.1f;

    public Cursors cursors;
    public TargetCursor targetCursor;
    public NavMeshObstacle obstacleTemplate;

    public LanguageController languageController;
    public UIController uiController;
    public PNJSkinLoader pnjSkinLoader;

    public GameObject soundObject;

    /// <summary>
    /// Passed to placeController.Init together with the starting camera zone.
    /// </summary>
    [Range(0f, 1f)]
    public float zoomMusicRate;

    public PadPointer padPointer;

    /// <summary>
    /// Instantiated by Init only when no Rewired InputManager already exists, so a second Init does
    /// not create a duplicate.
    /// </summary>
    public Rewired.InputManager rewired;
    public Rewired.InputManager rewiredSwitch;

    /// <summary>
    /// Each entry's name is used as a global shader property name by SetGlobalTextures.
    /// </summary>
    public GlobalTexture[] globalTextures;

    public Animator reclusHardwareScreenTemplate;
    public Animator reclusHardwareLargeScreenTemplate;

    public float initialClockTime;

    public Mesh[] projectorMeshs;

    /// <summary>
    /// Assigned in Init and set back to null in ClearGameController.
    /// </summary>
    private static GameController staticInstance;

    private InputsController inputsController;

    private PlaceController placeController;
    private CameraController cameraController;
    private PlayerController playerController;
    private PauseController pauseController;
    private QualityController qualityController;

    private Journal journal;

    private Inventory inventory;

    private PetSkinLoader petSkinLoader;

    private AbstractPlateform plateformController;

    private EventSystem currentEventSystem;

    /// <summary>
    /// Seconds accumulated only in the gameplay branch of Update, so it stops while the journal,
    /// inventory or pause is active; it feeds the _CustomTime shader vector.
    /// </summary>
    private float gameTime;

    private float lastOverTime;

    private bool allowBaking;

    /// <summary>
    /// Starts at initialClockTime and only advances while a player exists and is not on a portal
    /// area; SetClockTime can overwrite it.
    /// </summary>
    private float clockTime;

    /// <summary>
    /// Last known screen size, compared in LateUpdate to detect a resize.
    /// </summary>
    private int previousHeight;
    private int previousWidth;

    public static GameController GetInstance()
    {
        return staticInstance;
    }

    /// <summary>
    /// The splash and reload scenes are unloaded asynchronously, so they may still be present
    /// briefly after this returns.
    /// </summary>
    public void Init(Place startPlace, PlaceController newPlaceController, CameraController newCameraController, AbstractPlateform newPlateformController)
    {
        AssetBundleController assetBundleController = AssetBundleController.GetInstance();

        SplashScreen splashScreen = FindObjectOfType<SplashScreen>();

        if(splashScreen != null)
        {
            SceneManager.UnloadSceneAsync(splashScreen.gameObject.scene);
        }

        ReloadScreen reloadScreen = FindObjectOfType<ReloadScreen>();

        if(reloadScreen != null)
        {
            SceneManager.UnloadSceneAsync(reloadScreen.gameObject.scene);
        }

        // Set here, not in Awake, so GetInstance stays null until the controllers passed in have
        // been stored.
        staticInstance = this;

        placeController = newPlaceController;
        cameraController = newCameraController;

        qualityController = new QualityController();

        currentEventSystem = EventSystem.current;

        clockTime = initialClockTime;

        previousHeight = Screen.height;
        previousWidth = Screen.width;

        allowBaking = true;

        lastOverTime = 0f;

        // The sound object must be registered before the first event is posted on it just below.
        SoundUtils.RegisterGameObj(soundObject);

       PlayGlobalSound("Play_wind_global", false);
        SoundUtils.SetRTPCValue("wind_force", placeController.GetWindForceSound(), soundObject);

        if(!FindObjectOfType<InputManager>())
        {
            Instantiate(rewired);
        }

        plateformController = newPlateformController;

        plateformController.GetOptions().Init();

        inputsController = plateformController.CreateInputController(cursors, cameraController.GetCamera());

        padPointer.Init();

        journal = Instantiate(assetBundleController.GetJournalTemplate(), null);

        inventory = Instantiate(assetBundleController.GetInventoryTemplate(), null);

        petSkinLoader = assetBundleController.GetPetSkinLoader();

        pauseController = new PauseController();

        // No start portal means the session begins at the title screen, where runes start in the
        // UNKNOWN state.
        if(placeController.startPortal == null)
        {
            languageController.defaultRuneState = RuneStateData.UNKNOWN;
        }

        languageController.Init();

        uiController.Init(journal, Instantiate(assetBundleController.GetTerminalTemplate(), transform), Instantiate(assetBundleController.GetVisiocodeTemplate(), transform), placeController.startPortal == null);

        pauseController.Init();

        startPlace.TryInit(true);

        playerController = null;

        bool forcePlayerCamera;

        // Title-screen start: no player is spawned, the camera uses the title screen zone, and the
        // main menu is shown with the cursor hidden.
        if(placeController.startPortal == null)
        {
            forcePlayerCamera = false;

            placeController.Init(placeController.titleScreen.cameraZone, zoomMusicRate);

            cameraController.Init(placeController.titleScreen.cameraZone);

            inputsController.SetCursor(InteractiveCursorType.MOVE, false);

            uiController.mainMenu.Show();

            inputsController.DisplayCursor(false);
        }
        else
        {
            // Direct start: the camera begins in the portal's zone and the player is spawned at
            // that portal.
            ZoneCamera startCamera = placeController.startPortal.GetZoneCamera();

            forcePlayerCamera = true;

            placeController.Init(startCamera, zoomMusicRate);

            cameraController.Init(startCamera);

            uiController.mainMenu.Hide();

            inputsController.DisplayCursor(true);

            InitPlayerController(placeController.startPortal);
        }

        gameTime = 0f;

        // Shader time is reset so it starts in step with gameTime at zero.
        Shader.SetGlobalVector("_CustomTime", new Vector4(0f, 0f, 0f, 0f));

        journal.Init();

        inventory.Init();

        // The language state is loaded from the journal only for a direct start, and only after
        // journal.Init has run.
        if(forcePlayerCamera)
        {
            languageController.Load(journal);

            uiController.journalOpenUI.ForceRefreshDisplay();
        }

        placeController.GetCurrentPlace().Resume();

        qualityController.Loop();

        SetGlobalTextures();
    }

    public void SetGlobalTextures()
    {
        foreach(GlobalTexture globalTexture in globalTextures)
        {
            Shader.SetGlobalTexture(globalTexture.name, globalTexture.texture);
        }
    }

    /// <summary>
    /// Serializable so name and texture pairs can be filled in the inspector.
    /// </summary>
    [Serializable()]
    public class GlobalTexture
    {
        public string name;
        public Texture texture;
    }

    public void Update()
    {
        bool isAnnotationOpen = uiController.annotationUI.IsOpen();

        // The save runs its loop every frame whatever mode the game is in.
        GameSave currentGameSave = placeController.GetGameSave();

        if(currentGameSave != null)
        {
            currentGameSave.Loop();
        }

        if(currentEventSystem == null)
        {
            currentEventSystem = EventSystem.current;
        }

        // A successful controller switch further down deactivates the event system; this
        // reactivates it on the following frame.
        if(currentEventSystem != null && !currentEventSystem.gameObject.activeSelf)
        {
            currentEventSystem.gameObject.SetActive(true);
        }

        // May drop below zero; PlayGlobalSound treats any value at or below zero as ready.
        if(lastOverTime > 0f)
        {
            lastOverTime -= Time.deltaTime;
        }

        // Modes are checked in priority order: journal, then inventory, then pause, then gameplay.
        // An open main menu rules out the journal and inventory modes. Menu modes pass true to
        // uiController.Loop and hide the target cursor, while gameplay passes false.
        if(!journal.IsClosed() && !uiController.mainMenu.IsOpen())
        {
            inputsController.Loop();

            journal.Loop();

            uiController.Loop(true);

            targetCursor.Hide();
        }
        else if(!inventory.IsClosed() && !uiController.mainMenu.IsOpen())
        {
            inputsController.Loop();

            inventory.Loop();

            uiController.Loop(true);

            targetCursor.Hide();
        }
        else if(pauseController.InPause())
        {
            inputsController.Loop();

            SearchUiInput();

            uiController.Loop(true);

            targetCursor.Hide();
        }
        else
        {
            uiController.cutoffUI.Loop();

            placeController.Loop();

            inputsController.Loop();

            // Without a player, as on the title screen, only UI hover and clicks are searched.
            if(playerController == null)
            {
                SearchUiInput();
            }
            else
            {
                AbstractZoneCamera abstractZoneCamera = cameraController.GetTargetZone();

                playerController.Loop();

                // The audio position follows the camera zone's own sound transform when it has
                // one. Otherwise it sits at the player's look position, facing the look direction.
                if(abstractZoneCamera != null && abstractZoneCamera.GetSpecificSoundPosition() != null)
                {
                    soundObject.transform.position = abstractZoneCamera.GetSpecificSoundPosition().position;
                    soundObject.transform.rotation = abstractZoneCamera.GetSpecificSoundPosition().rotation;
                }
                else
                {
                    soundObject.transform.position = playerController.GetHumanoid().GetLookPosition(Mathf.Infinity);
                    soundObject.transform.LookAt(soundObject.transform.position + playerController.GetHumanoid().GetLookDirection());
                }
            }

            uiController.Loop(false);

            gameTime += Time.deltaTime;

            // Components are slow, normal, double and triple time; at gameTime 10 this is (0.5,
            // 10, 20, 30).
            Shader.SetGlobalVector("_CustomTime", new Vector4(gameTime / 20f, gameTime, gameTime * 2, gameTime * 3));

            SoundUtils.SetRTPCValue("wind_force", placeController.GetWindForceSound(), soundObject);

            // The inventory is only tried while the journal stays closed, so both cannot open in
            // the same frame.
            journal.TryOpen();

            if(journal.IsClosed())
            {
                inventory.TryOpen();
            }

            if(playerController != null && !playerController.GetHumanoid().IsOnPortalArea())
            {
                clockTime += Time.deltaTime;
            }
        }

        // Very high resolutions halve the resolution scale; only the lowest tier uses the lighter
        // 0.35 hatching scale.
        if(BaseEffect.IsVeryHighResolution())
        {
            Shader.SetGlobalFloat("_ResolutionScale", 0.5f);
            Shader.SetGlobalFloat("_ResolutionHatchingScale", 0.65f);
        }
        else if(BaseEffect.IsHighResolution())
        {
            Shader.SetGlobalFloat("_ResolutionScale", 1f);
            Shader.SetGlobalFloat("_ResolutionHatchingScale", 0.65f);
        }
        else
        {
            Shader.SetGlobalFloat("_ResolutionScale", 1f);
            Shader.SetGlobalFloat("_ResolutionHatchingScale", 0.35f);
        }

        // Hatching option 0 gives the lightest UI hatching, 1 a medium level, and any other value,
        // such as 2, sets both rates to 1.
        switch(plateformController.GetOptions().GetHatching())
        {
            case 0:
                Shader.SetGlobalFloat("_UiHatchingRate", 0.5f);
                Shader.SetGlobalFloat("_MainUiHatchingRate", 0f);
                break;
            case 1:
                Shader.SetGlobalFloat("_UiHatchingRate", 0.6f);
                Shader.SetGlobalFloat("_MainUiHatchingRate", 0.3f);
                break;
            default:
                Shader.SetGlobalFloat("_UiHatchingRate", 1f);
                Shader.SetGlobalFloat("_MainUiHatchingRate", 1f);
                break;
        }

        pauseController.Loop();

        padPointer.Loop();

        qualityController.Loop();

        plateformController.Loop();

        plateformController.GetSaveManager().Loop();

        // Controller switching is skipped while the main menu waits for a button press. During a
        // camera animation it is only allowed if the main menu or the unplugged UI is open. The
        // ref argument lets the call replace inputsController with a new instance.
        if(!uiController.mainMenu.WaitPressButton() && plateformController.CanSwitchControllerType())
        {
            if(!cameraController.IsOnAnimation() || uiController.mainMenu.IsOpen() || uiController.unpluggedUI.IsOpen())
            {
                if(inputsController.TrySwitchControllerType(ref inputsController, isAnnotationOpen, false))
                {
                    cursors.SetCursor(InteractiveCursorType.MOVE);
                    inputsController.DisplayCursor(true);
                    currentEventSystem.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same switch as in Update, without the main menu and camera checks, passing false for the
    /// annotation flag and true for the last argument.
    /// </summary>
    public void SwitchControllerType()
    {
        if(plateformController.CanSwitchControllerType() && inputsController.TrySwitchControllerType(ref inputsController, false, true))
        {
            cursors.SetCursor(InteractiveCursorType.MOVE);
            inputsController.DisplayCursor(true);
            currentEventSystem.gameObject.SetActive(false);
        }
    }

    public void ChangeInputController(InputsController newInputsController)
    {
        inputsController = newInputsController;
    }

    public void ForcePlayerCamera()
    {
        cameraController.LookToCameraDefinition(placeController.GetPlayerCamera());
    }

    /// <summary>
    /// Runs the late loops in order: camera, UI, place, pad pointer, inventory, journal. The resize
    /// flag is given to the UI and the journal only.
    /// </summary>
    public void LateUpdate()
    {
        bool screenSizeChange = previousHeight != Screen.height || previousWidth != Screen.width;

        if(screenSizeChange)
        {
            previousHeight = Screen.height;
            previousWidth = Screen.width;
        }

        cameraController.LateLoop();

        uiController.LateLoop(screenSizeChange);

        placeController.LateLoop();

        if(padPointer != null)
        {
            padPointer.LateLoop();
        }

        inventory.LateLoop();

        journal.LateLoop(screenSizeChange);
    }

    /// <summary>
    /// Hover search for UI-only modes. Any cursor type other than NONE or the item take, look and
    /// drop types is turned into MOVE. Clicks on hovered UI are ignored while the main menu is open
    /// and animating, because it is then closing.
    /// </summary>
    private void SearchUiInput()
    {
        bool mainMenuClosing = uiController.mainMenu.IsOpen() && uiController.mainMenu.IsOnAnimation();

        inputsController.SearchNewSpot(Vector3.zero, out InteractiveCursorType interactiveCursorType, out OverableInteractive overableInteractive, out ItemReceiver itemReceiver);

        OverableUI overableUI = inputsController.GetOverUI();

        switch(interactiveCursorType)
        {
            case InteractiveCursorType.NONE:
            case InteractiveCursorType.ITEM_TAKE:
            case InteractiveCursorType.ITEM_LOOK:
            case InteractiveCursorType.ITEM_DROP:
                break;
            default:
                interactiveCursorType = InteractiveCursorType.MOVE;
                break;
        }

        inputsController.SetCursor(interactiveCursorType, mainMenuClosing);

        if(overableUI != null && !mainMenuClosing)
        {
            overableUI.CheckClick();
        }
    }

    /// <summary>
    /// Input physics runs even when paused. Place and player physics only run outside pause, and
    /// the pause controller's physics runs last.
    /// </summary>
    public void FixedUpdate()
    {
        inputsController.PhysicLoop();

        if(!pauseController.InPause())
        {
            placeController.PhysicLoop();

            if(playerController != null)
            {
                playerController.PhysicLoop();
            }
        }

        pauseController.PhysicLoop();
    }

    /// <summary>
    /// Spawns the player only once; later calls while a player exists do nothing.
    /// </summary>
    public void InitPlayerController(Portal initPortal)
    {
        if(playerController == null)
        {
            playerController = Instantiate(AssetBundleController.GetInstance().GetPlayerTemplate(), null);
            playerController.Init(initPortal);
        }
    }

    public LanguageController GetLanguageController()
    {
        return languageController;
    }

    public InputsController GetInputsController()
    {
        return inputsController;
    }

    public PlaceController GetPlaceController()
    {
        return placeController;
    }

    public Journal GetJournal()
    {
        return journal;
    }

    public Inventory GetInventory()
    {
        return inventory;
    }

    /// <summary>
    /// Returns false instead of failing when there is no place controller or current place.
    /// </summary>
    public bool IsOnCoverZone()
    {
        if(placeController == null || placeController.GetCurrentPlace() == null)
        {
            return false;
        }

        return placeController.GetCurrentPlace().CanCover();
    }

    /// <summary>
    /// Needs a cover-capable place whose blockHideSpots flag is off.
    /// </summary>
    public bool CanSearchHideSpot()
    {
        if(placeController == null || placeController.GetCurrentPlace() == null)
        {
            return false;
        }

        Place currentPlace = placeController.GetCurrentPlace();

        return currentPlace.CanCover() && !currentPlace.blockHideSpots;
    }

    /// <summary>
    /// Starts the detection halo UI first, then the attack in the current place, which must not be
    /// null.
    /// </summary>
    public void LaunchPNJAttack()
    {
        uiController.detectionHaloUI.LaunchPNJAttack();
        placeController.GetCurrentPlace().LaunchPNJAttack();
    }

    public CameraController GetCameraController()
    {
        return cameraController;
    }

    public PlayerController GetPlayerController()
    {
        return playerController;
    }

    public UIController GetUIController()
    {
        return uiController;
    }

    public PauseController GetPauseController()
    {
        return pauseController;
    }

    /// <summary>
    /// Hover sounds are throttled: a keyboard/mouse hover re-arms the 0.1 s gap. For example, two
    /// mouse hovers 0.05 s apart play only the first. Pad hovers do not arm the gap themselves.
    /// </summary>
    public void PlayGlobalSound(string globalEventName, bool isOver = false)
    {
        if(isOver)
        {
            if(lastOverTime <= 0f)
            {
                SoundUtils.PostEvent(globalEventName, soundObject);

                if(inputsController.GetControllerType() == InputsController.ControllerType.KEYBOARD_MOUSE)
                {
                    lastOverTime = TIME_BTW_OVER_MIN;
                }
            }
        }
        else
        {
            SoundUtils.PostEvent(globalEventName, soundObject);
        }
    }

    /// <summary>
    /// Arms the hover gap without playing anything, so a hover sound within the next 0.1 s stays
    /// silent.
    /// </summary>
    public void SkipNextSoundOver()
    {
        lastOverTime = TIME_BTW_OVER_MIN;
    }

    public void SetGlobalRTPCValue(string rtpcName, float value)
    {
        SoundUtils.SetRTPCValue(rtpcName, value, soundObject);
    }

    /// <summary>
    /// The stop events are posted before the sound object is unregistered and destroyed, because
    /// posting needs that object. The controller destroys itself last, after the journal, inventory
    /// and any player.
    /// </summary>
    public void ClearGameController()
    {
        journal.ClearJournal();
        inventory.ClearInventory();
        cameraController.StopAnimation();
        pauseController.Clear();
        plateformController.Clear();
        placeController.Clear();
        staticInstance = null;
        PlayGlobalSound("Stop_wind_global", false);
        PlayGlobalSound("Global_resume", false);
        PlayGlobalSound("Stop_all", false);
        SoundUtils.UnregisterGameObj(soundObject);
        Destroy(soundObject);
        Destroy(journal.gameObject);
        Destroy(inventory.gameObject);

        if(playerController != null)
        {
            Destroy(playerController.gameObject);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// The screenshot goes to the journal if it is not closed, else to the inventory; if both are
    /// closed it is dropped.
    /// </summary>
    public void SetScreenShot(RenderTexture newScreenShot)
    {
        if(!journal.IsClosed())
        {
            journal.SetScreenShot(newScreenShot);
        }
        else if(!inventory.IsClosed())
        {
            inventory.SetScreenShot(newScreenShot);
        }
    }

    /// <summary>
    /// True only with a spawned player, the journal and inventory closed, no pause, no visiocode,
    /// and no terminal displayed under the terminal color effect.
    /// </summary>
    public bool IsInGame()
    {
        return playerController != null && journal.IsClosed() && inventory.IsClosed() && !pauseController.InPause()
               && (!cameraController.GetColorEffect().IsTerminal() || !uiController.GetTerminalUI().IsDisplayed())
               && !uiController.GetVisiocodeUI().IsDisplayed();
    }

    /// <summary>
    /// The journal and inventory must each be fully closed or fully opened, not mid-transition.
    /// Pause only allows tooltips when one of them is open. Cutoff, terminal and keyboard
    /// animations and the virtual keyboard also block tooltips.
    /// </summary>
    public bool CanDisplayToolTip()
    {
        return (journal.IsClosed() || journal.IsOpened()) && (inventory.IsClosed() || inventory.IsOpened())
               && (!pauseController.InPause() || journal.IsOpened() || inventory.IsOpened())
               && !uiController.cutoffUI.IsOnTransition() && (!uiController.GetTerminalUI().IsDisplayed() || !uiController.GetTerminalUI().IsOnAnimation())
               && !uiController.terminalKeyboardsUI.IsOnAnimation() && !plateformController.IsOnVirtualKeyboard();
    }

    public QualityController GetQualityController()
    {
        return qualityController;
    }

    public AbstractPlateform GetPlateformController()
    {
        return plateformController;
    }

    public void CleanOnPlaceChange()
    {
        uiController.radarUI.CleanOnPlaceChange();
    }

    public bool AllowBaking()
    {
        return allowBaking;
    }

    public float GetGameTime()
    {
        return gameTime;
    }

    public float GetClockTime()
    {
        return clockTime;
    }

    public void SetClockTime(float newClockTime)
    {
        clockTime = newClockTime;
    }

    public PetSkinLoader GetPetSkinLoader()
    {
        return petSkinLoader;
    }

    /// <summary>
    /// Mod loading starts only while the loader is still Idle, so later Awake calls skip it. Common
    /// types are preloaded on a separate thread. The coroutine runs on a new object kept with
    /// DontDestroyOnLoad, so scene changes do not stop it.
    /// </summary>
    public void Awake()
    {
        if(COSML.COSML.LoadState != COSML.COSML.ModLoadState.Idle)
        {
            return;
        }

        COSML.COSML.LoadState = COSML.COSML.ModLoadState.Started;

        new Thread(COSML.ReflectionHelper.PreloadCommonTypes).Start();

        GameObject coreMods = new GameObject();

        DontDestroyOnLoad(coreMods);

        BakingIgnore component = coreMods.AddComponent<BakingIgnore>();

        component.StartCoroutine(COSML.COSML.LoadModsInit(coreMods)); //Fire and forget
    }

    /// <summary>
    /// Lets the mod hooks react to the application quitting.
    /// </summary>
    public void OnApplicationQuit()
    {
        COSML.Modding.ModHooks.OnApplicationQuit();
    }
}
