/*
 * Sets up and drives the game in the host. Register names the scenes and asset bundles the game
 * loads, each built from the game's own classes, and Start resets the world, registers them, hooks
 * up animation events and loads the splash scene. Command turns one text command into player input
 * followed by a number of frames. Describe reports the visible state together with what happened
 * since its last call: sounds posted, log lines, save files written and clickable buttons.
 * soundsSeen, log and writes carry that position between Describe calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// Unity's part of the start: the scenes and bundles that the game loads by name, built from the game's own
// classes with blank art, then the first scene.
public static class GameHost
{
    /// <summary>
    /// The scene that Start loads first.
    /// </summary>
    public const string SPLASH_SCENE_NAME = "SplashScreen";

    // What the first place holds beyond its floor, zone, portal and door, in place of the host's own content
    // (Places.FirstPlace): set by a test before Start, as a level designer would.
    public static Action<Place> PlaceContent;

    /// <summary>
    /// Made in Register and handed to the PlaceController when the root scene is built.
    /// </summary>
    private static LevelDefinition levelDefinition;
    private static readonly List<string> log = new List<string>();
    /// <summary>
    /// Index into AkSoundEngine.calls up to which Describe has already reported.
    /// </summary>
    private static int soundsSeen;
    /// <summary>
    /// Last write time seen for each save file, so Describe lists only new or rewritten files. It
    /// is not cleared by Start.
    /// </summary>
    private static readonly Dictionary<string, DateTime> writes = new Dictionary<string, DateTime>();

    public static void Register()
    {
        // Built before the scenes are registered, since BuildTour reads it when the root scene is
        // built.
        levelDefinition = Places.Level();

        StandIn.RegisterScene(SPLASH_SCENE_NAME, BuildSplash);
        StandIn.RegisterScene(LevelDefinition.ROOT_SCENE_NAME, BuildTour);
        // PlaceContent is read when the scene is built, not now, so a test can set it any time
        // before that.
        StandIn.RegisterScene(LevelDefinition.TITLE_SCENE_NAME, () => Places.Build("Tour A00", 0, PlaceContent ?? Places.FirstPlace));
        StandIn.RegisterScene(Places.SECOND_SCENE_NAME, () => Places.Build("Tour A01", 1, Places.SecondPlace));
        StandIn.RegisterScene(LevelDefinition.RELOAD_SCENE_NAME, BuildReload);
        // Each place scene also gets a bundle named after it in lowercase, registered without a
        // prefab.
        foreach (string scene in new[] { LevelDefinition.ROOT_SCENE_NAME, LevelDefinition.TITLE_SCENE_NAME, Places.SECOND_SCENE_NAME, LevelDefinition.RELOAD_SCENE_NAME })
        {
            StandIn.RegisterBundle(scene.ToLower());
        }

        StandIn.RegisterBundle("gamecontroller", StandIn.Prefab(Prefabs.GameController));
        StandIn.RegisterBundle("player", StandIn.Prefab(Prefabs.Player));
        StandIn.RegisterBundle("journal", StandIn.Prefab(Prefabs.Journal));
        StandIn.RegisterBundle("inventaire", StandIn.Prefab(Prefabs.Inventory));
        StandIn.RegisterBundle("terminal", StandIn.Prefab(Prefabs.Terminal));
        StandIn.RegisterBundle("visiocode", StandIn.Prefab(() => Builder.Make<VisiocodeUI>("Visiocode").gameObject));
        StandIn.RegisterBundle("petskinloader", StandIn.Prefab(() => Builder.Make<PetSkinLoader>("PetSkinLoader").gameObject));
        // One skin bundle per PNJSkinType value, named "skin_" plus the lowercased value name.
        foreach (PNJSkinType skinType in Enum.GetValues(typeof(PNJSkinType)))
        {
            string name = "skin_" + skinType.ToString().ToLower();
            StandIn.RegisterBundle(name, StandIn.Prefab(() => Prefabs.Skin(name)));
        }
    }

    // As Unity's player: a fresh world, then the first scene of the build.
    public static void Start()
    {
        StandIn.Reset();
        ReInput.StandInReset();
        // Clears the sound calls left from an earlier run; soundsSeen restarts with them.
        AkSoundEngine.calls.Clear();
        soundsSeen = 0;
        log.Clear();
        Register();
        // Set up before the splash scene loads, so triggers fired there already queue clip events.
        Clips.Init();
        StandIn.AnimatorUpdate = Clips.Step;
        StandIn.Log = log.Add;
        SceneManager.LoadScene(SPLASH_SCENE_NAME);
    }

    // One input command (see Program); false to stop.
    public static bool Command(string line)
    {
        // Repeated spaces are ignored; the first word picks the command.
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
                // A click moves the mouse and runs a frame, then presses and releases the "Action"
                // button one frame apart, then runs 30 frames.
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
                // The second word names the key.
                player.controllers.Keyboard.StandInPress(words[1]);
                Frames(1);
                player.controllers.Keyboard.StandInRelease(words[1]);
                Frames(30);
                return true;
            case "frames":
                // Runs one frame when no count is given.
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
        // The invariant culture reads "12.5" the same on every machine.
        return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
    }

    public static void Frames(int count)
    {
        // Stops early once the game has quit.
        for (int i = 0; i < count && !StandIn.HasQuit; i++)
        {
            StandIn.RunFrame();
        }
    }

    // The accept button of the EULA, clicked.
    public static void AcceptEula()
    {
        SplashScreen splash = UnityEngine.Object.FindObjectOfType<SplashScreen>();
        // Does nothing unless the splash screen shows its EULA.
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
            // Until a GameController exists, only the loading or splash state is reported.
            text.Append(splash == null ? "loading" : splash.eula.activeSelf ? "splash screen, EULA to accept" : "splash screen");
        }
        else
        {
            UIController ui = gameController.GetUIController();
            List<string> open = new List<string>();
            if (ui.mainMenu.IsOpen())
            {
                // The first open menu, checked in this order, gives the label.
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
        // Only PostEvent calls after the last report are listed, and the index moves past every
        // call read.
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
            // Without the HOST_DEBUG environment variable, only the first line of each entry is
            // shown.
            text.Append("\n  log: ").Append(Environment.GetEnvironmentVariable("HOST_DEBUG") == null ? line.Split('\n')[0] : line);
        }
        // Each log entry is reported once.
        log.Clear();
        List<string> saved = new List<string>();
        if (Directory.Exists(Application.persistentDataPath))
        {
            foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories))
            {
                DateTime written = File.GetLastWriteTimeUtc(file);
                // A file counts when it was not seen before or its write time changed.
                if (!writes.TryGetValue(file, out DateTime seen) || seen != written)
                {
                    writes[file] = written;
                    saved.Add(Path.GetRelativePath(Application.persistentDataPath, file));
                }
            }
        }
        if (saved.Count > 0)
        {
            text.Append("\n  saved: ").Append(string.Join(", ", saved));
        }
        List<string> buttons = new List<string>();
        foreach (PointableUI button in UnityEngine.Object.FindObjectsOfType<PointableUI>())
        {
            // Listed only with a positive width, active and enabled, and not an EmptyOverableUI.
            // The whole-number position is what a "click" command takes.
            if (button.transform is RectTransform rect && rect.sizeDelta.x > 0 && button.isActiveAndEnabled && !(button is EmptyOverableUI))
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
        // One decimal per axis, with a point as the separator.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", position.x, position.y, position.z);
    }

    private static void BuildSplash()
    {
        SplashScreen splash = Builder.Make<SplashScreen>("SplashScreen");
        // The GameLauncher's clip event calls TryLaunchGame 0.5 s after the animator starts, and
        // that call goes through the splash screen set here.
        splash.gameObject.AddComponent<GameLauncher>().gameLauncher = splash;
    }

    private static void BuildTour()
    {
        CameraController cameraController = Builder.Make<CameraController>("MainCamera");
        cameraController.animationTime = 1f;
        PlaceController placeController = Builder.Make<PlaceController>("PlaceController");
        placeController.levelDefinition = levelDefinition;
        placeController.cameraController = cameraController;
        // Cleared after Make filled them, so the PlaceController starts with no start portal or
        // title screen.
        placeController.startPortal = null;
        placeController.titleScreen = null;
        // An EventSystem lets UI input reach the scene.
        new GameObject("EventSystem", typeof(EventSystem));
    }

    private static void BuildReload()
    {
        ReloadScreen reload = Builder.Make<ReloadScreen>("ReloadScreen");
        // The reload screen is wired to its GameLauncher in the same way as the splash screen.
        reload.gameObject.AddComponent<GameLauncher>().gameLauncher = reload;
        new GameObject("EventSystem", typeof(EventSystem));
    }
}
