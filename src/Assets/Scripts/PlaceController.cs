/*
 * Loads the start scene, then runs the game on whichever place scene is current. Update polls the
 * start loader until the scene's Place exists and its bundle loader is gone, then loads the save
 * slots and instantiates the game controller template, passing this controller. Init must come
 * after that, since it reads gameSaves and currentPlace; Loop, Clear and the music methods need
 * the AmbianceSound that Init creates. Leaving the title goes through this class's
 * CutoffDefinition answers, and changing place goes through ResumePlace, which keeps only the
 * current place and its linked places loaded. BackToTitle reuses the same Update polling to
 * restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Acts as the CutoffDefinition for the jump from the title into the saved game: GetTargetPlaceId,
/// GetTransitionDelay, SwitchCamera and OnCutoffEnd answer for that transition.
/// </summary>
public class PlaceController : MonoBehaviour, CutoffDefinition
{
    /// <summary>
    /// Length of gameSaves, so SelectGameSave accepts indexes 0 to 2.
    /// </summary>
    private const int NB_GAME_SAVES = 3;

    public LevelDefinition levelDefinition;
    public CameraController cameraController;

    // Set when the game starts on a place, null to start on the title screen
    public Portal startPortal;
    /// <summary>
    /// Overwritten in Update with portal 0 of the start place once that scene is found.
    /// </summary>
    public Portal titleScreen;

    /// <summary>
    /// Null until Update finds the start place; Loop, PhysicLoop, LateLoop and RefreshPlaceEffects
    /// dereference it.
    /// </summary>
    private Place currentPlace;
    /// <summary>
    /// Last zone camera found; GetPlayerCamera keeps it when the player is in no zone of the
    /// current place.
    /// </summary>
    private ZoneCamera playerCamera;
    private GameSave[] gameSaves;
    /// <summary>
    /// Selected slot; null on the title screen until SelectGameSave, and LaunchGameSave,
    /// GetTargetPlaceId and SwitchCamera dereference it.
    /// </summary>
    private GameSave gameSave;
    private AmbianceSound ambianceSound;
    private bool onTitleScreen;

    /// <summary>
    /// Non-null while the start or title scene is still loading; Update clears it once that scene's
    /// Place is ready.
    /// </summary>
    private PlaceLoader startSceneLoader;
    /// <summary>
    /// Set only by BackToTitle on platforms that reload everything; Update checks it only while
    /// startSceneLoader is null.
    /// </summary>
    private PlaceLoader reloadSceneLoader;

    public void Start()
    {
        startSceneLoader = LoadSceneInfos.GetStartSceneLoader();
        startSceneLoader.Activate();
    }

    public void Update()
    {
        AssetBundleController assetBundleController = AssetBundleController.GetInstance();

        // Runs every frame before the checks below, so the pending loaders keep progressing.
        assetBundleController.Loop();

        if(startSceneLoader != null)
        {
            string startSceneName = startSceneLoader.GetSceneName();
            Place startPlace = SearchPlace(startSceneName);
            // The Place alone is not enough: the scene also has to be gone from the bundle
            // controller's loaders before the game starts on it.
            if(startPlace != null && !assetBundleController.HasPlaceLoader(startSceneName))
            {
                // Cleared first so this branch runs once per start or title load.
                startSceneLoader = null;
                currentPlace = startPlace;
                titleScreen = startPlace.portals.Get(0);
                // Loaded before the game controller is instantiated, so the saves exist when Init
                // reads gameSaves[0].
                LoadGameSaves();
                Instantiate(assetBundleController.GetGameControllerTemplate()).Init(startPlace, this, cameraController, AbstractPlateform.GetCurrentPlateform());
            }
        }
        else if(reloadSceneLoader != null && !reloadSceneLoader.WaitBundleLoad())
        {
            reloadSceneLoader.Loop();
            reloadSceneLoader.Activate();
            reloadSceneLoader = null;
        }
    }

    // The title menu reads the saves while the GameController inits
    private void LoadGameSaves()
    {
        AbstractPlateform plateform = AbstractPlateform.GetCurrentPlateform();

        // A fresh array on each call, so every return to the title rereads the three slots from
        // the save manager.
        gameSaves = new GameSave[NB_GAME_SAVES];
        for(int i = 0; i < gameSaves.Length; i++)
        {
            gameSaves[i] = new GameSave(i, plateform.GetSaveManager(), plateform.IsDemo());
            gameSaves[i].LoadPlacesData(levelDefinition);
        }
    }

    public void Init(ZoneCamera startCamera, float zoomMusicRate)
    {
        // With no startPortal the game opens on the title with no slot chosen; with one it goes
        // straight into slot 0.
        gameSave = startPortal == null ? null : gameSaves[0];
        onTitleScreen = startPortal == null;

        playerCamera = startCamera;

        // Created here, so calls that use ambianceSound must follow Init.
        ambianceSound = new AmbianceSound(gameObject, zoomMusicRate);
        ambianceSound.Start();

        RefreshPlaceEffects();
    }

    public void Loop()
    {
        currentPlace.Loop();

        // Read from currentPlace every frame, so a place switch in ResumePlace is heard on the
        // next Loop without extra calls.
        ambianceSound.PlaySound(currentPlace.ambiance, currentPlace.reverbLevel);
        ambianceSound.LoopMusic(currentPlace.music);
    }

    public void PhysicLoop()
    {
        currentPlace.PhysicLoop();
    }

    public void LateLoop()
    {
        currentPlace.LateLoop();
    }

    public void Clear()
    {
        ambianceSound.Stop();
    }

    public void BackToTitle()
    {
        AssetBundleController assetBundleController = AssetBundleController.GetInstance();
        bool reloadAll = AbstractPlateform.GetCurrentPlateform().NeedReloadAllOnBackTitle();

        // The game controller is cleared before any scene is unloaded or reloaded.
        GameController.GetInstance().ClearGameController();

        if(reloadAll)
        {
            // Single mode replaces every loaded scene; Update then activates this loader when its
            // bundle is ready.
            reloadSceneLoader = assetBundleController.GetReloadSceneLoader(true, LoadSceneMode.Single);
        }
        else
        {
            // Without a full reload, every loaded place scene is unloaded and the title scene is
            // added; the new startSceneLoader makes Update find it, reload the saves and
            // instantiate a new game controller.
            foreach(Place place in FindObjectsOfType<Place>())
            {
                SceneManager.UnloadSceneAsync(place.gameObject.scene);
            }
            startSceneLoader = assetBundleController.AddPlaceLoader(LevelDefinition.TITLE_SCENE_NAME, true, LoadSceneMode.Additive);
        }
    }

    // Called by the menu once a save is selected
    public void LaunchGameSave(bool newGame)
    {
        if(newGame)
        {
            // Wipes the selected slot, so SelectGameSave must have been called first.
            gameSave.ClearAllData();
        }
        // Passes this controller as the cutoff definition, so the cutoff uses its answers below.
        GameController.GetInstance().GetUIController().cutoffUI.LaunchBink(this, BlinkType.DEFAULT);
    }

    public float GetTransitionDelay()
    {
        // No delay before the transition from the title.
        return 0f;
    }

    public PlaceId GetTargetPlaceId()
    {
        return gameSave.GetCurrentPlaceId();
    }

    // On black screen : the player appears at the portal of the save
    public bool SwitchCamera()
    {
        GameController gameController = GameController.GetInstance();
        UIController uiController = gameController.GetUIController();
        // The save's current portal loader resolves the spawn portal through this controller.
        Portal portal = gameSave.GetCurrentPortal().SearchPortal(this);

        onTitleScreen = false;
        gameController.GetLanguageController().Load(gameController.GetJournal());
        uiController.journalOpenUI.ForceRefreshDisplay();
        uiController.mainMenu.Hide();
        uiController.ChangeCanevasOrder();
        gameController.GetInputsController().DisplayCursor(true);

        // Player controller is set at the portal before the place is resumed; savePlace is false
        // because no place is being left here, while the place is resumed and its linked places
        // loaded.
        portal.ForcePortalActionInteractiveState();
        gameController.InitPlayerController(portal);
        ResumePlace(portal.GetPlace(), portal, false, true, true, portal.GetZoneCamera());
        cameraController.LookToCameraDefinition(portal.GetZoneCamera(), true);
        // Always reports that the camera was switched.
        return true;
    }

    public void OnCutoffEnd()
    {
    }

    // savePlace : save the place left and the portal of the new place
    public void ResumePlace(Place newPlace, Portal portal, bool savePlace, bool resumePlace, bool loadLinkedPlaces, ZoneCamera zoneCamera)
    {
        GameController gameController = GameController.GetInstance();
        UIController uiController = gameController.GetUIController();

        if(savePlace)
        {
            // Stores the new place id and the portal's index in newPlace.portals.values;
            // Array.IndexOf gives -1 when the portal is not in that array.
            gameSave.SetCurrentPortal(levelDefinition.SearchPlaceId(newPlace), Array.IndexOf(newPlace.portals.values, portal));
            // Runs before currentPlace is reassigned, so the place saved is the one being left.
            gameSave.SavePlace(currentPlace);
        }

        // Sounds stop only on a real change; resuming the same place keeps them playing.
        if(currentPlace != newPlace)
        {
            currentPlace.StopSounds();
        }
        currentPlace = newPlace;
        playerCamera = zoneCamera;

        uiController.UnAssignUIs();
        uiController.detectionHaloUI.Resume();
        // Halo fully visible in places that allow cover, hidden otherwise.
        uiController.detectionHaloUI.SetHaloAlpha(newPlace.CanCover() ? 1f : 0f);
        gameController.CleanOnPlaceChange();
        // Called after currentPlace is updated so the skybox and edge-detect settings come from
        // the new place.
        RefreshPlaceEffects();

        if(resumePlace)
        {
            newPlace.Resume();
        }

        if(loadLinkedPlaces)
        {
            LoadLinkedPlaces();
        }
    }

    // Keeps loaded the current place and the places it leads to
    private void LoadLinkedPlaces()
    {
        // The set starts with the current place, and the place adds the ids it leads to.
        HashSet<PlaceId> linkedPlaces = new HashSet<PlaceId>();
        linkedPlaces.Add(levelDefinition.SearchPlaceId(currentPlace));
        currentPlace.SearchPlaceToLoad(linkedPlaces);

        // Any loaded place outside the set has its scene unloaded.
        foreach(Place place in FindObjectsOfType<Place>())
        {
            if(!linkedPlaces.Contains(levelDefinition.SearchPlaceId(place)))
            {
                SceneManager.UnloadSceneAsync(place.gameObject.scene);
            }
        }
        // Loads run async without scene activation; LoadPlace skips scenes already present, so the
        // current place is not reloaded.
        foreach(PlaceId placeId in linkedPlaces)
        {
            LoadPlace(placeId, false, true);
        }
    }

    public void LoadPlace(PlaceId placeId, bool allowSceneActivation, bool async)
    {
        AssetBundleController assetBundleController = AssetBundleController.GetInstance();
        string sceneName = levelDefinition.GetPlaceDefinition(placeId).sceneName;

        // Nothing happens for an empty scene name, a scene whose Place already exists, or one with
        // a loader pending, so repeated calls do not start a second load.
        if(!sceneName.Equals("") && SearchPlace(sceneName) == null && !assetBundleController.HasPlaceLoader(sceneName))
        {
            // The async bundle loader is used only when the platform allows it; otherwise the
            // scene is loaded synchronously.
            if(async && AbstractPlateform.GetCurrentPlateform().CanLoadPlaceAsync())
            {
                assetBundleController.AddPlaceLoader(sceneName, allowSceneActivation, LoadSceneMode.Additive);
            }
            else
            {
                // The place removes the loader once loaded
                assetBundleController.LoadAssetBundle(sceneName.ToLower());
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                // A fake loader is registered so HasPlaceLoader blocks a second load until the
                // place removes it.
                assetBundleController.AddFakePlaceLoader(sceneName);
            }
        }
    }

    public bool TryLoadInProgress()
    {
        return AssetBundleController.GetInstance().TryLoadInProgress();
    }

    private void RefreshPlaceEffects()
    {
        // Copies the current place's skybox offset, scale and texture, and its edge-detect
        // material, onto the camera effects.
        ColorEffect colorEffect = cameraController.GetColorEffect();
        colorEffect.skyboxOffset = currentPlace.skyboxOffset;
        colorEffect.skyboxScale = currentPlace.skyboxScale;
        colorEffect.skyboxTexture = currentPlace.GetSkybox();
        cameraController.GetEdgeDetectEffect().SetEdgeDetectMaterial(currentPlace.edgeDetectMaterial);
    }

    private Place SearchPlace(string sceneName)
    {
        // Linear scan of every Place in the loaded scenes; returns the first whose scene name
        // matches, or null if none does.
        foreach(Place place in FindObjectsOfType<Place>())
        {
            if(place.gameObject.scene.name.Equals(sceneName))
            {
                return place;
            }
        }
        return null;
    }

    public Place GetPlace(PlaceId placeId)
    {
        return SearchPlace(levelDefinition.GetPlaceDefinition(placeId).sceneName);
    }

    public Place GetPlace(LevelType level, int placeId)
    {
        return GetPlace(new PlaceId(level, placeId));
    }

    public Place GetCurrentPlace()
    {
        return currentPlace;
    }

    public bool IsCurrentPlaceOnAction()
    {
        return currentPlace.IsOnAction();
    }

    // Camera of the zone where the player is
    public ZoneCamera GetPlayerCamera()
    {
        PlayerController playerController = GameController.GetInstance().GetPlayerController();
        if(playerController != null)
        {
            // Looks up the zone holding the player's humanoid in the current place; with no player
            // or no matching zone the previous camera is returned.
            ZoneCamera playerZone = currentPlace.SearchZone(playerController.GetHumanoid().transform.position);
            if(playerZone != null)
            {
                playerCamera = playerZone;
            }
        }
        return playerCamera;
    }

    public float GetWindForceSound()
    {
        return currentPlace.windForce;
    }

    public bool IsOnTitleScreen()
    {
        return onTitleScreen;
    }

    public GameSave GetGameSave()
    {
        return gameSave;
    }

    public GameSave[] GetGameSaves()
    {
        return gameSaves;
    }

    public void SelectGameSave(int gameSaveId)
    {
        // gameSaveId indexes the NB_GAME_SAVES slots, 0 to 2.
        gameSave = gameSaves[gameSaveId];
    }

    public void PlayStringer(string stringerName)
    {
        ambianceSound.PlayStringer(stringerName);
    }

    public void TryPauseMusic()
    {
        ambianceSound.TryPauseMusic();
    }

    public void TryResumeMusic()
    {
        ambianceSound.TryResumeMusic();
    }
}
