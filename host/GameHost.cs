using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;

// Unity's part of the start: the scenes and bundles that the game loads by name, built from the game's own
// classes with blank art, then the first scene.
public static class GameHost
{
    public const string SPLASH_SCENE_NAME = "SplashScreen";
    public const string SECOND_SCENE_NAME = "A01_Cloitre";
    private const int DOOR_AREA = 3;

    // What the first place holds beyond its floor, zone, portal and door: set by a test before Start, as a level
    // designer would.
    public static Action<Place> PlaceContent;

    private static LevelDefinition levelDefinition;
    private static readonly List<string> log = new List<string>();
    private static int soundsSeen;

    public static void Register()
    {
        levelDefinition = MakeLevelDefinition();

        StandIn.RegisterScene(SPLASH_SCENE_NAME, BuildSplash);
        StandIn.RegisterScene(LevelDefinition.ROOT_SCENE_NAME, BuildTour);
        StandIn.RegisterScene(LevelDefinition.TITLE_SCENE_NAME, () => BuildPlace("Tour A00", 0));
        StandIn.RegisterScene(SECOND_SCENE_NAME, () => BuildPlace("Tour A01", 1));
        StandIn.RegisterScene(LevelDefinition.RELOAD_SCENE_NAME, BuildReload);
        foreach (string scene in new[] { LevelDefinition.ROOT_SCENE_NAME, LevelDefinition.TITLE_SCENE_NAME, SECOND_SCENE_NAME, LevelDefinition.RELOAD_SCENE_NAME })
        {
            StandIn.RegisterBundle(scene.ToLower());
        }

        StandIn.RegisterBundle("gamecontroller", StandIn.Prefab(MakeGameController));
        StandIn.RegisterBundle("player", StandIn.Prefab(MakePlayer));
        StandIn.RegisterBundle("journal", StandIn.Prefab(() => Builder.Make<Journal>("Journal").gameObject));
        StandIn.RegisterBundle("inventaire", StandIn.Prefab(() => Builder.Make<Inventory>("Inventaire").gameObject));
        StandIn.RegisterBundle("terminal", StandIn.Prefab(() => Builder.Make<TerminalUI>("Terminal").gameObject));
        StandIn.RegisterBundle("visiocode", StandIn.Prefab(() => Builder.Make<VisiocodeUI>("Visiocode").gameObject));
        StandIn.RegisterBundle("petskinloader", StandIn.Prefab(() => Builder.Make<PetSkinLoader>("PetSkinLoader").gameObject));
        foreach (PNJSkinType skinType in Enum.GetValues(typeof(PNJSkinType)))
        {
            string name = "skin_" + skinType.ToString().ToLower();
            StandIn.RegisterBundle(name, StandIn.Prefab(() => Builder.Make<PNJSkin>(name).gameObject));
        }
    }

    // As Unity's player: a fresh world, then the first scene of the build.
    public static void Start()
    {
        StandIn.Reset();
        ReInput.StandInReset();
        AkSoundEngine.calls.Clear();
        soundsSeen = 0;
        log.Clear();
        Register();
        Clips.Init();
        StandIn.AnimatorUpdate = Clips.Step;
        StandIn.Log = log.Add;
        SceneManager.LoadScene(SPLASH_SCENE_NAME);
    }

    // One input command (see Program); false to stop.
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Player player = ReInput.players.GetPlayer(0);
        switch (words[0])
        {
            case "accept":
                AcceptEula();
                Frames(30);
                return true;
            case "click":
                player.controllers.Mouse.StandInMove(Point(words));
                Frames(1);
                player.controllers.Mouse.StandInPress("Action");
                Frames(1);
                player.controllers.Mouse.StandInRelease("Action");
                Frames(30);
                return true;
            case "move":
                player.controllers.Mouse.StandInMove(Point(words));
                Frames(2);
                return true;
            case "press":
                player.controllers.Keyboard.StandInPress(words[1]);
                Frames(1);
                player.controllers.Keyboard.StandInRelease(words[1]);
                Frames(30);
                return true;
            case "frames":
                Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                return true;
            case "quit":
                return false;
            default:
                log.Add("unknown command: " + words[0]);
                return true;
        }
    }

    private static Vector2 Point(string[] words)
    {
        return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !StandIn.HasQuit; i++)
        {
            StandIn.RunFrame();
        }
    }

    // The accept button of the EULA, clicked.
    public static void AcceptEula()
    {
        SplashScreen splash = UnityEngine.Object.FindObjectOfType<SplashScreen>();
        if (splash != null && splash.eula.activeSelf)
        {
            splash.AcceptEula();
        }
    }

    // What the screen shows: the open UI, the place, the player, the sounds posted and the log since the last call.
    public static string Describe()
    {
        StringBuilder text = new StringBuilder("[frame " + Time.frameCount + "] ");
        GameController gameController = GameController.GetInstance();
        SplashScreen splash = UnityEngine.Object.FindObjectOfType<SplashScreen>();
        if (gameController == null)
        {
            text.Append(splash == null ? "loading" : splash.eula.activeSelf ? "splash screen, EULA to accept" : "splash screen");
        }
        else
        {
            UIController ui = gameController.GetUIController();
            List<string> open = new List<string>();
            if (ui.mainMenu.IsOpen())
            {
                open.Add(ui.mainMenu.WaitPressButton() ? "title, press a button" : ui.mainMenu.rootMenu.IsOpen() ? "main menu" : ui.mainMenu.selectSaveMenu.IsOpen() ? "save slots" : ui.mainMenu.playMenu.IsOpen() ? "play menu" : "menu");
            }
            if (!gameController.GetJournal().IsClosed())
            {
                open.Add("journal");
            }
            if (!gameController.GetInventory().IsClosed())
            {
                open.Add("inventory");
            }
            if (ui.cutoffUI.IsOnTransition())
            {
                open.Add("transition");
            }
            text.Append("ui: ").Append(open.Count == 0 ? "game" : string.Join(", ", open));
            Place place = gameController.GetPlaceController().GetCurrentPlace();
            text.Append(" | place: ").Append(place == null ? "none" : place.gameObject.scene.name);
            PlayerController player = gameController.GetPlayerController();
            text.Append(" | player: ").Append(player == null ? "none" : Format(player.GetHumanoid().transform.position));
        }
        List<string> sounds = new List<string>();
        for (; soundsSeen < AkSoundEngine.calls.Count; soundsSeen++)
        {
            if (AkSoundEngine.calls[soundsSeen].kind == "PostEvent")
            {
                sounds.Add(AkSoundEngine.calls[soundsSeen].name);
            }
        }
        if (sounds.Count > 0)
        {
            text.Append("\n  sounds: ").Append(string.Join(", ", sounds));
        }
        foreach (string line in log)
        {
            text.Append("\n  log: ").Append(Environment.GetEnvironmentVariable("HOST_DEBUG") == null ? line.Split('\n')[0] : line);
        }
        log.Clear();
        List<string> buttons = new List<string>();
        foreach (PointableUI button in UnityEngine.Object.FindObjectsOfType<PointableUI>())
        {
            if (button.transform is RectTransform rect && rect.sizeDelta.x > 0 && button.isActiveAndEnabled)
            {
                buttons.Add(button.name + " " + (int)rect.position.x + " " + (int)rect.position.y);
            }
        }
        if (buttons.Count > 0)
        {
            text.Append("\n  buttons: ").Append(string.Join("; ", buttons));
        }
        return text.ToString();
    }

    private static string Format(Vector3 position)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", position.x, position.y, position.z);
    }

    private static LevelDefinition MakeLevelDefinition()
    {
        LevelDefinition level = new LevelDefinition();
        level.abbayePlaces = new[] { new PlaceDefinition(), new PlaceDefinition() };
        level.abbayePlaces[0].sceneName = LevelDefinition.TITLE_SCENE_NAME;
        level.abbayePlaces[1].sceneName = SECOND_SCENE_NAME;
        foreach (PlaceDefinition place in level.abbayePlaces)
        {
            place.interactivesNbStates = new int[0];
        }
        level.fortPlaces = level.jardinPlaces = level.fabriquePlaces = level.exilPlaces = level.simulationPlaces = new[] { new PlaceDefinition() };
        foreach (System.Reflection.FieldInfo field in typeof(LevelDefinition).GetFields())
        {
            if (field.FieldType == typeof(LevelColors))
            {
                field.SetValue(level, new LevelColors());
            }
        }
        return level;
    }

    private static void BuildSplash()
    {
        SplashScreen splash = Builder.Make<SplashScreen>("SplashScreen");
        splash.gameObject.AddComponent<GameLauncher>().gameLauncher = splash;
    }

    private static void BuildTour()
    {
        CameraController cameraController = Builder.Make<CameraController>("MainCamera");
        cameraController.animationTime = 1f;
        PlaceController placeController = Builder.Make<PlaceController>("PlaceController");
        placeController.levelDefinition = levelDefinition;
        placeController.cameraController = cameraController;
        placeController.startPortal = null;
        placeController.titleScreen = null;
        new GameObject("EventSystem", typeof(EventSystem));
    }

    private static void BuildReload()
    {
        ReloadScreen reload = Builder.Make<ReloadScreen>("ReloadScreen");
        reload.gameObject.AddComponent<GameLauncher>().gameLauncher = reload;
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // A place: a floor to walk on, one zone camera over it, the portal where the player comes in (0) and, in the
    // first place, a door (1) to the second one; a door is a NavMesh area of its own that the player walks onto.
    private static void BuildPlace(string name, int placeId)
    {
        Place place = Builder.Bare<Place>(name);
        place.transform.position = new Vector3(100f * placeId, 0f, 0f);
        place.edgeDetectMaterial = new Material();

        GameObject floor = Builder.Child("Floor", place.transform);
        floor.layer = LayerMask.NameToLayer("Decors");
        floor.AddComponent<BoxCollider>().size = new Vector3(40f, 0.2f, 40f);
        floor.transform.localPosition = new Vector3(0f, -0.1f, 0f);

        ZoneCamera zone = Builder.Bare<ZoneCamera>("Zone", place.transform);
        zone.fieldOfView = 60f;
        zone.transform.localPosition = new Vector3(0f, 12f, -12f);
        zone.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        BoxCollider area = Builder.Child("ZoneArea", place.transform).AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.size = new Vector3(40f, 40f, 40f);
        zone.area = area;

        Portal portal = MakePortal(place, "Portal", new Vector3(0f, 0f, -5f), placeId == 0 ? null : new PortalLoader { level = LevelType.ABBAYE, placeId = 0, portalId = 1 });
        if (placeId == 0)
        {
            MakePortal(place, "Door", new Vector3(0f, 0f, 10f), new PortalLoader { level = LevelType.ABBAYE, placeId = 1, portalId = 0 });
        }
        else
        {
            place.portalAreas[DOOR_AREA] = portal;
        }

        if (placeId == 0)
        {
            PlaceContent?.Invoke(place);
        }
    }

    private static Portal MakePortal(Place place, string name, Vector3 position, PortalLoader link)
    {
        Portal portal = Builder.Bare<Portal>(name, place.transform);
        portal.cameraZone = place.GetComponentInChildren<ZoneCamera>();
        portal.transform.localPosition = position;
        portal.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, position.z), Vector3.up);
        portal.enterOffset = new Vector3(0f, 0f, position.z > 0 ? -2f : 2f);
        if (link != null)
        {
            portal.linkedPortalLoader = link;
            StandInNavMeshArea door = portal.gameObject.AddComponent<StandInNavMeshArea>();
            door.size = new Vector3(4f, 2f, 1.5f);
            door.area = DOOR_AREA;
            if (place.portalAreas.Length == 0)
            {
                place.portalAreas = new Portal[DOOR_AREA + 1];
            }
            place.portalAreas[DOOR_AREA] = portal;
        }
        return portal;
    }

    private static GameObject MakeGameController()
    {
        GameController gameController = Builder.Make<GameController>("GameController");
        gameController.cursors.cursorSprites = new Sprite[Enum.GetValues(typeof(InteractiveCursorType)).Length];
        for (int i = 0; i < gameController.cursors.cursorSprites.Length; i++)
        {
            gameController.cursors.cursorSprites[i] = new Sprite();
        }
        CutoffUI cutoffUI = gameController.uiController.cutoffUI;
        cutoffUI.unzoomUI.zoomEffect = cutoffUI.zoomUI.zoomEffect;
        cutoffUI.zoomUI.zoom = true;
        MainMenu menu = gameController.uiController.mainMenu;
        menu.selectSaveMenu.levelsI18n = Array.ConvertAll(new string[9], level => new I18nEntry());
        Layout(menu.rootMenu.playButton, 0, 960, 640);
        Layout(menu.rootMenu.quitButton, 1, 960, 440);
        Layout(menu.rootMenu.resumeButton, 2, 960, 640);
        Layout(menu.rootMenu.titleButton, 3, 960, 440);
        Layout(menu.selectSaveMenu.save1Button, 0, 960, 760);
        Layout(menu.selectSaveMenu.save2Button, 1, 960, 540);
        Layout(menu.selectSaveMenu.save3Button, 2, 960, 320);
        Layout(menu.selectSaveMenu.backButton, 3, 200, 100);
        Layout(menu.playMenu.continueButton, 0, 960, 640);
        Layout(menu.playMenu.newGameButton, 1, 960, 540);
        Layout(menu.playMenu.backButton, 2, 200, 100);
        ItemType[] itemTypes = (ItemType[])Enum.GetValues(typeof(ItemType));
        InventoryItemManager itemManager = gameController.uiController.inventoryUI.itemManager;
        itemManager.items = Array.ConvertAll(itemTypes, type => Builder.Child(type.ToString(), itemManager.transform));
        gameController.uiController.inventoryUI.itemDefs = Array.ConvertAll(itemTypes, type => new ItemDefinition { itemType = type, ownedState = new AbstractInteractiveLoader { interactiveId = (int)type } });
        LanguageController languages = gameController.languageController;
        languages.devotLanguage = MakeLanguage("devot");
        languages.guerrierLanguage = MakeLanguage("guerrier");
        languages.bardeLanguage = MakeLanguage("barde");
        languages.alchimisteLanguage = MakeLanguage("alchimiste");
        languages.reclusLanguage = MakeLanguage("reclus");
        return gameController.gameObject;
    }

    // A menu button: its id for the menu, and where it stands on the 1920x1080 screen.
    private static void Layout(MainMenuButton button, int buttonId, float x, float y)
    {
        button.buttonId = buttonId;
        RectTransform rect = (RectTransform)button.transform;
        rect.position = new Vector3(x, y, 0f);
        rect.sizeDelta = new Vector2(400f, 80f);
    }

    private static LanguageDefinition MakeLanguage(string prefix)
    {
        LanguageDefinition language = new LanguageDefinition();
        language.i18nPrefix = prefix;
        language.nbRunes = 4;
        language.runes = new RuneDefinition[language.nbRunes];
        for (int i = 0; i < language.runes.Length; i++)
        {
            language.runes[i] = new RuneDefinition();
        }
        return language;
    }

    private static GameObject MakePlayer()
    {
        GameObject player = new GameObject("Player");
        HumanoidMove move = Builder.Make<HumanoidMove>("Humanoid", player.transform);
        move.walkSpeed = 2f;
        move.runSpeed = 4f;
        move.acceleration = 20f;
        move.angularSpeed = 720f;
        move.walkOnPortal = true;
        move.rotationSpeed = move.iddleRotationSpeed = 720f;
        Builder.Fill(player.AddComponent<PlayerController>(), 0);
        return player;
    }
}
