/*
 * Drives the game's screens through scripted input. Terminals and the visiocode take runes typed
 * by clicks, the title and pause menus open and close, and the inventory selects and gives items;
 * tooltips, cinematic bands and the unplugged-pad screen show and hide. NewGame boots the host and
 * lets a data callback fill prefabs and shared definitions. It then starts a new game on a place
 * built by the content callback, so both are set before the game begins. Results are read from UI
 * objects, the camera, the pause state and the recorded sound events.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class UITests
{
    private static T Prefab<T>(string bundle, string name) where T : Component
    {
        // Loads the named asset from the bundle file and returns the component T on its root
        // object.
        return AssetBundle.LoadFromFile(bundle).LoadAsset<GameObject>(name).GetComponent<T>();
    }

    // The place holds a picked object per item (its index is the item's), picked up when owned.
    private static Action<Place> Owned(params ItemType[] owned)
    {
        return place =>
        {
            foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
            {
                ActionInteractive pick = Builder.Bare<ActionInteractive>(type.ToString(), place.transform);
                pick.nbState = 2;
                // Array.IndexOf returns -1 for a type that is not listed, so that item's object
                // starts in state 0; listed types start in state 1.
                pick.initialState = Array.IndexOf(owned, type) < 0 ? 0 : 1;
            }
        };
    }

    // A new game in a place holding the content, the prefabs first completed with the data.
    private static GameController NewGame(Action<Place> content, Action data = null)
    {
        Boot.Start();
        data?.Invoke();
        // The content is installed only around the new-game command and cleared in finally, so it
        // is not applied to a later game.
        GameHost.PlaceContent = content;
        try
        {
            Boot.Run(Boot.NEW_GAME);
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
        return GameController.GetInstance();
    }

    private static string At(Vector3 screen)
    {
        // The invariant culture keeps the decimal point, so the command reads the same under any
        // machine culture.
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", screen.x, screen.y);
    }

    private static bool Posted(string name)
    {
        return AkSoundEngine.calls.Exists(call => call.kind == "PostEvent" && call.name == name);
    }

    // Terminal 0 (the place's interactive 0) links one line: the devots' runes 2 and 3 answer the guerriers' runes 0 and 1,
    // said by one character, the other left out.
    private static TerminalDefinition TerminalData()
    {
        TerminalDefinition def = new TerminalDefinition();
        // The terminal and its end state read the same loader; the test sees IsEnd turn true when
        // the terminal's state reaches 2.
        def.terminalLoader = def.endStateLoader = new AbstractInteractiveLoader();
        def.languageA = LanguageType.GUERRIERS;
        def.languageB = LanguageType.DEVOTS;
        def.linkTriggerName = "Link";
        def.solveLinkTime = 0.5f;
        def.speechs = new[] { new TerminalDefinition.TerminalSpeech { runesA = new[] { 0, 1 }, runesB = new[] { 2, 3 } } };
        Builder.Serialized(def);
        TerminalUI terminal = Prefab<TerminalUI>("terminal", "Terminal");
        // The factory fills the terminal prefab with this definition, one bubble on each side and
        // a single PNJ pair whose second PNJ is null.
        StandIn.Prefab(() =>
        {
            terminal.terminalDefs = new[] { def };
            terminal.terminalLinkUI.bullesLeft = new[] { Bulle(terminal.terminalLinkUI) };
            terminal.terminalLinkUI.bullesRight = new[] { Bulle(terminal.terminalLinkUI) };
            TerminalLinkPnjsUI pnjs = Builder.Make<TerminalLinkPnjsUI>("Pnjs", terminal.terminalLinkUI.transform);
            pnjs.pnjB = null;
            terminal.terminalLinkUI.pnjsLinks = new[] { pnjs };
            return terminal.gameObject;
        });
        return def;
    }

    // A bubble whose rune templates lie in its layouts; its validator lies beside it, where its holder hears the clip.
    private static TerminalBulleUI Bulle(Component holder)
    {
        TerminalBulleUI bulle = Builder.Make<TerminalBulleUI>("Bulle", holder.transform);
        bulle.whiteRuneTemplate = Builder.Make<TerminalWhiteRuneUI>("WhiteRune", bulle.whiteRuneLayoutRect);
        bulle.blackRuneTemplate = Builder.Make<TerminalBlackRuneUI>("BlackRune", bulle.blackLayoutRect);
        bulle.validateurAnimator = Builder.Make<Animator>("Validateur", holder.transform);
        return bulle;
    }

    // A terminal 2 m ahead of the start: the player walks in front of it, and the camera zooms onto the place's second zone.
    private static Action<Place> Terminal(Action<TerminalInteractive> found)
    {
        return place =>
        {
            // The zone camera sits at (0,1,1) with a 30 degree field of view, and the terminal
            // test expects the game camera to move to exactly this position on opening.
            ZoneCamera screen = Builder.Bare<ZoneCamera>("TerminalZone", place.transform);
            screen.fieldOfView = 30f;
            screen.transform.position = new Vector3(0f, 1f, 1f);
            TerminalInteractive terminal = Builder.Make<TerminalInteractive>("Terminal", place.transform);
            terminal.transform.position = new Vector3(0f, 0f, 2f);
            // The OnlyCliquable layer and a box collider let a click on the terminal's screen
            // point hit it. The spot's target lies 1 m toward -z from the terminal and must be
            // reached within 0.1 m.
            terminal.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
            terminal.gameObject.AddComponent<BoxCollider>();
            terminal.interactionSpot = new InteractionSpot { targetDelta = new Vector3(0f, 0f, -1f), distanceTargetMax = 0.1f, distanceToActionMax = -1f };
            terminal.interactionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.CUTOFF;
            terminal.interactionSpot.interactiveCamera.targetZoneLoader.zoneId = 1;
            terminal.padInfos.dists = new float[0];
            found(terminal);
        };
    }

    // The runes seen in the world: their keys can be typed.
    private static void Discover(GameController game)
    {
        // Runes 0 to 3 cover every rune id that the terminal and visiocode data use.
        for (int i = 0; i < 4; i++)
        {
            game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).GetRuneData(i).SetState(RuneStateData.ACTIVE);
        }
    }

    // The transition blacked the screen within these frames.
    private static bool Blacks(CutoffUI cutoffUI, int frames)
    {
        // black is ORed frame by frame, so one blacked frame inside the window counts even if the
        // screen clears before the loop ends.
        bool black = false;
        for (int i = 0; i < frames; i++)
        {
            GameHost.Frames(1);
            black |= cutoffUI.blackBackground.activeSelf;
        }
        return black;
    }

    private static string Key(int runeId)
    {
        // Rune n is clicked at x = 200 + 100·n on row y 100: rune 2 gives "click 400 100" and rune
        // 3 gives "click 500 100".
        return "click " + (200 + 100 * runeId) + " 100";
    }

    /// <summary>
    /// Clicking the terminal blacks the screen, sets it to state 1 and opens it on its status tab,
    /// with terminal colours, bands and zoom. The next click opens the link tab with the keyboard,
    /// and the guerriers rune 1 is then NEW.
    /// </summary>
    [Fact]
    public void TerminalOpensOnItsStatusAndSolvesItsLinkWithTheRightRunes()
    {
        TerminalInteractive terminal = null;
        TerminalDefinition def = null;
        GameController game = NewGame(Terminal(found => terminal = found), () => def = TerminalData());
        Discover(game);
        UIController ui = game.GetUIController();
        TerminalUI screen = ui.GetTerminalUI();
        Camera camera = game.GetCameraController().GetCamera();
        Vector3 worldView = camera.transform.position;

        Boot.Run("click " + At(camera.WorldToScreenPoint(terminal.transform.position)));
        Assert.True(Blacks(ui.cutoffUI, 150));
        Assert.Equal(1, terminal.GetState());
        Assert.True(screen.IsDisplayed());
        Assert.True(screen.terminalStatusUI.IsSelected());
        Assert.True(game.GetCameraController().GetColorEffect().IsTerminal());
        Assert.True(ui.terminalBandes.activeSelf);
        Assert.True(ui.closeZoomUI.IsOnZoom());
        Assert.Equal(new Vector3(0f, 1f, 1f), camera.transform.position);
        Assert.False(def.IsEnd());

        Boot.Run("click 600 1000");
        Assert.True(screen.terminalLinkUI.IsSelected());
        Assert.False(screen.terminalStatusUI.IsSelected());
        Assert.True(ui.terminalKeyboardsUI.IsOpen());
        TerminalBulleUI bulle = screen.terminalLinkUI.bullesLeft[0];
        Assert.True(bulle.gameObject.activeSelf);
        Assert.Equal(RuneStateData.NEW, game.GetLanguageController().GetLanguageData(LanguageType.GUERRIERS).GetRuneData(1).GetState());
        Assert.True(screen.terminalLinkUI.pnjsLinks[0].pnjA.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", GameHost.Describe());

        // Typing 2 then 1, against the expected 2 and 3, fails: the incorrect sound plays, the
        // state stays 1, and the bubble returns to its first slot with the second rune hidden.
        Boot.Run(Key(2) + ";" + Key(1) + "; frames 10");
        Assert.True(Posted("Play_runes_incorrect"));
        Assert.Equal(1, terminal.GetState());
        Assert.True(bulle.GetRunes()[0].cursor.gameObject.activeSelf);
        Assert.False(bulle.GetRunes()[1].runeImg.gameObject.activeSelf);

        // Typing 2 then 3 solves the link: the glow sound plays, the state is 2 and the end is
        // reached. An animation then goes back to the status tab, and the language validation
        // opens after 100 frames.
        Boot.Run(Key(2) + ";" + Key(3) + "; frames 10");
        Assert.True(Posted("Play_runes_glow"));
        Assert.Equal(2, terminal.GetState());
        Assert.True(def.IsEnd());
        Assert.True(screen.IsOnAnimation());
        Boot.Run("frames 40");
        Assert.True(screen.terminalStatusUI.IsSelected());
        Assert.True(Posted("Play_screen_link"));
        Boot.Run("frames 60");
        Assert.True(ui.languageValidationUI.IsOpen());

        // Two Escape presses close the validation and the terminal, and the camera returns to the
        // world view recorded before the click.
        Boot.Run("press Escape; press Escape; frames 60");
        Assert.False(screen.IsDisplayed());
        Assert.False(ui.terminalKeyboardsUI.IsOpen());
        Assert.False(game.GetCameraController().GetColorEffect().IsTerminal());
        Assert.False(ui.closeZoomUI.IsOnZoom());
        Assert.Equal(worldView, camera.transform.position);
    }

    // The code of the visiocode: the devots' runes 2 and 3; once typed, the place's interactive 0 (its lock) opens.
    private static void VisiocodeData()
    {
        // Edits the visiocode prefab's lock before the game starts: both languages are devots, and
        // runesB 2 and 3 form the expected code.
        VisiocodeLockUI codeLock = Prefab<VisiocodeUI>("visiocode", "Visiocode").visiocodeLockUI;
        codeLock.code.languageA = codeLock.code.languageB = LanguageType.DEVOTS;
        codeLock.code.speechs = new[] { new TerminalDefinition.TerminalSpeech { runesA = new[] { 0, 1 }, runesB = new[] { 2, 3 } } };
        StandIn.Prefab(() =>
        {
            codeLock.bulle = Bulle(codeLock);
            return codeLock.gameObject;
        });
    }

    [Fact]
    public void VisiocodeOpensTakesItsCodeAndCloses()
    {
        ActionInteractive door = null;
        GameController game = NewGame(place =>
        {
            door = Builder.Bare<ActionInteractive>("Door", place.transform);
            door.nbState = 2;
        }, VisiocodeData);
        Discover(game);
        UIController ui = game.GetUIController();
        VisiocodeUI visiocode = ui.GetVisiocodeUI();

        visiocode.Open();
        Boot.Run("frames 30");
        Assert.True(visiocode.IsDisplayed());
        Assert.True(ui.visiocodeBandes.activeSelf);
        Assert.True(ui.terminalKeyboardsUI.IsOpen());
        Assert.True(visiocode.visiocodeLockUI.CanEnterRune());

        // Rune 3 twice is refused and input stays open; 2 then 3 opens the door to state 1 and
        // closes input.
        Boot.Run(Key(3) + ";" + Key(3) + "; frames 10");
        Assert.True(Posted("Play_runes_incorrect"));
        Assert.Equal(0, door.GetState());
        Assert.True(visiocode.visiocodeLockUI.CanEnterRune());

        Boot.Run(Key(2) + ";" + Key(3) + "; frames 10");
        Assert.True(Posted("Play_runes_glow"));
        Assert.Equal(1, door.GetState());
        Assert.False(visiocode.visiocodeLockUI.CanEnterRune());

        visiocode.Close();
        Boot.Run("frames 30");
        Assert.False(visiocode.IsDisplayed());
        Assert.False(ui.visiocodeBandes.activeSelf);
        Assert.False(ui.terminalKeyboardsUI.IsOpen());
    }

    /// <summary>
    /// Starts on the title with no game. The click at (200,100) acts as back from the save and play
    /// menus, and Escape does too; the scripted path then starts a game. Pause shows resume instead
    /// of play and pauses the game. Clicking resume and pressing Escape both close the menu. The
    /// last path returns to the title screen, waiting for a press and with no player controller.
    /// </summary>
    [Fact]
    public void TitleMenusGoBackAndThePauseMenuResumesOrLeavesForTheTitle()
    {
        Boot.Start();
        Boot.Run("accept; frames 60; click 960 540; click 960 640");
        GameController game = GameController.GetInstance();
        MainMenu menu = game.GetUIController().mainMenu;
        Assert.True(menu.selectSaveMenu.IsOpen());
        Boot.Run("click 200 100");
        Assert.True(menu.rootMenu.IsOpen());
        Boot.Run("click 960 640; click 960 760");
        Assert.True(menu.playMenu.IsOpen());
        Boot.Run("click 200 100");
        Assert.True(menu.selectSaveMenu.IsOpen());
        Boot.Run("press Escape");
        Assert.True(menu.rootMenu.IsOpen());

        Boot.Run("click 960 640; click 960 760; click 960 540");
        Assert.True(Blacks(game.GetUIController().cutoffUI, 120));
        Assert.False(menu.IsOpen());
        Assert.NotNull(game.GetPlayerController());

        Boot.Run("press Pause");
        Assert.True(menu.rootMenu.IsOpen());
        Assert.True(menu.rootMenu.resumeButton.gameObject.activeSelf);
        Assert.False(menu.rootMenu.playButton.gameObject.activeSelf);
        Assert.True(game.GetPauseController().InPause());
        Boot.Run("click 960 640");
        Assert.False(menu.IsOpen());
        Assert.False(game.GetPauseController().InPause());
        Boot.Run("press Pause; press Escape");
        Assert.False(menu.IsOpen());

        Boot.Run("press Pause; click 960 440; frames 300");
        game = GameController.GetInstance();
        Assert.True(game.GetPlaceController().IsOnTitleScreen());
        Assert.True(game.GetUIController().mainMenu.WaitPressButton());
        Assert.Null(game.GetPlayerController());
    }

    /// <summary>
    /// The test expects ownedItems in the order LANDMARK_01, CELLAR_KEY, LENS, with CELLAR_KEY
    /// selected, shown and rotated. Opening pauses the game, moves the camera to the inventory's
    /// zone camera and limits it to the Journal layer. Closing restores both the position and the
    /// mask.
    /// </summary>
    [Fact]
    public void InventoryShowsTheOwnedItemsZoomsOnOneChangesItAndCloses()
    {
        GameController game = NewGame(Owned(ItemType.LANDMARK_01, ItemType.CELLAR_KEY, ItemType.LENS));
        Inventory inventory = game.GetInventory();
        UIController ui = game.GetUIController();
        Camera camera = game.GetCameraController().GetCamera();
        Vector3 worldView = camera.transform.position;
        int worldMask = camera.cullingMask;
        Assert.True(ui.inventoryUI.itemManager.IsDisplayed(ItemType.CELLAR_KEY));
        Assert.False(ui.inventoryUI.itemManager.IsDisplayed(ItemType.LANDMARK_02));

        Boot.Run("press Inventory");
        Assert.True(inventory.IsOpened());
        Assert.True(game.GetPauseController().InPause());
        Assert.Equal(new[] { ItemType.LANDMARK_01, ItemType.CELLAR_KEY, ItemType.LENS }, Array.ConvertAll(inventory.ownedItems, item => item.type));
        Assert.Equal(ItemType.CELLAR_KEY, inventory.GetSelectedItem().itemType);
        Assert.True(inventory.items[(int)ItemType.CELLAR_KEY].gameObject.activeSelf);
        Assert.False(inventory.items[(int)ItemType.LANDMARK_01].gameObject.activeSelf);
        Assert.NotEqual(Quaternion.identity, inventory.items[(int)ItemType.CELLAR_KEY].transform.localRotation);
        Assert.Equal(inventory.zoneCamera.transform.position, camera.transform.position);
        Assert.Equal(LayerMask.GetMask("Journal"), camera.cullingMask);
        Assert.True(ui.tutorialUI.inventoryTuto.gameObject.activeSelf);
        Assert.False(inventory.combineButton.closeImg.enabled);

        // The left button turns to the previous item; the tutorial sounds as it shows
        Boot.Run("click 100 540");
        Assert.Equal(ItemType.LANDMARK_01, inventory.GetSelectedItem().itemType);
        Assert.True(inventory.items[(int)ItemType.LANDMARK_01].gameObject.activeSelf);
        Assert.False(inventory.items[(int)ItemType.CELLAR_KEY].gameObject.activeSelf);
        Assert.True(Posted("Play_help_tooltip"));
        Boot.Run("press Next");
        Assert.Equal(ItemType.CELLAR_KEY, inventory.GetSelectedItem().itemType);
        Assert.True(Posted("Play_generic_valid"));

        Boot.Run("press Inventory; frames 30");
        Assert.True(inventory.IsClosed());
        Assert.False(inventory.gameObject.activeSelf);
        Assert.False(game.GetPauseController().InPause());
        Assert.False(ui.tutorialUI.inventoryTuto.gameObject.activeSelf);
        Assert.Equal(worldView, camera.transform.position);
        Assert.Equal(worldMask, camera.cullingMask);
    }

    // The inventory's quit button opens the pause menu over the inventory: its resume button, on top, takes the click.
    [Fact]
    public void ResumeOfThePauseMenuOpenedFromTheInventoryTakesTheClick()
    {
        GameController game = NewGame(Owned(ItemType.CELLAR_KEY));
        MainMenu menu = game.GetUIController().mainMenu;
        Boot.Run("press Inventory; click " + At(game.GetInventory().quitButton.transform.position));
        Assert.True(menu.rootMenu.IsOpen());
        Boot.Run("click " + At(menu.rootMenu.resumeButton.transform.position));
        Assert.False(menu.IsOpen());
        Assert.True(game.GetInventory().IsOpened());
    }

    /// <summary>
    /// The rune annotation "lune" shows uppercased as LUNE, and the tooltip's x matches the item's
    /// screen x within 1 pixel. Moving the pointer away hides it.
    /// </summary>
    [Fact]
    public void TooltipShowsTheRuneUnderThePointer()
    {
        GameController game = NewGame(Owned(ItemType.LENS));
        game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).GetRuneData(1).SetAnnotation("lune");
        ToolTipUI toolTip = game.GetUIController().toolTipUI;
        Boot.Run("press Inventory");
        Vector3 rune = game.GetCameraController().GetCamera().WorldToScreenPoint(game.GetInventory().items[(int)ItemType.LENS].transform.position);

        Boot.Run("move 100 900");
        Assert.False(toolTip.gameObject.activeSelf);
        Boot.Run("move " + At(rune));
        Assert.True(toolTip.gameObject.activeSelf);
        Assert.Equal("LUNE", toolTip.textTemplate.text.text);
        Assert.Equal(rune.x, toolTip.transform.position.x, 1f);
        Assert.True(Posted("Play_world_rune_hover"));

        Boot.Run("move 100 900");
        Assert.False(toolTip.gameObject.activeSelf);

        // Shown when the inventory pauses the game, it keeps its speed through the pause
        Boot.Run("press Inventory; frames 60");
        toolTip.gameObject.SetActive(true);
        // EnterPause followed by ExitPause while the tooltip is active must leave its animator at
        // speed 1.
        game.GetPauseController().EnterPause(false, true, false);
        game.GetPauseController().ExitPause();
        Assert.Equal(1f, toolTip.GetAnimator().speed);
    }

    // What the player points at in the world, waiting for an item (as a PNJ or a puzzle does).
    private class Receiver : ItemReceiver
    {
        /// <summary>
        /// Holds the last item passed to OnItem, and stays null until then.
        /// </summary>
        public ItemDefinition given;

        public void OnItem(ItemDefinition item)
        {
            given = item;
        }

        /// <summary>
        /// Always accepts, so whichever item is selected can be given.
        /// </summary>
        public bool CanReceiveItem()
        {
            return true;
        }

        public bool PlayItemErrorSound()
        {
            return true;
        }
    }

    /// <summary>
    /// TryOpenInventory with a receiver opens the inventory in giving mode, showing the combine
    /// button's close image and the combine tutorial. After Next, the click at (960,100) hands
    /// LANDMARK_02 to the receiver, and the inventory closes and drops the receiver.
    /// </summary>
    [Fact]
    public void UsingTheInventoryOnAReceiverGivesItTheSelectedItem()
    {
        GameController game = NewGame(Owned(ItemType.LANDMARK_02, ItemType.CELLAR_KEY));
        Inventory inventory = game.GetInventory();
        UIController ui = game.GetUIController();
        Receiver receiver = new Receiver();

        Assert.True(game.GetInputsController().TryOpenInventory(receiver));
        Boot.Run("frames 40");
        Assert.True(inventory.IsOpened());
        Assert.True(inventory.combineButton.closeImg.enabled);
        Assert.True(ui.tutorialUI.combineTuto.gameObject.activeSelf);

        Boot.Run("press Next; move 960 100; frames 30; click 960 100; frames 30");
        Assert.Same(ui.inventoryUI.GetItem(ItemType.LANDMARK_02), receiver.given);
        Assert.True(inventory.IsClosed());
        Assert.False(inventory.HasItemReceiver());
        Assert.True(Posted("Play_inventory_close"));
    }

    /// <summary>
    /// An item transition answers only for an owned item of its type. CELLAR_KEY, which is owned,
    /// gives 1. LENS has a transition but is not owned. LANDMARK_01 is owned but has no transition,
    /// and null matches nothing. A negative time returns -1 even with the right item.
    /// </summary>
    [Fact]
    public void PnjStepTakesOnlyTheOwnedItemItWaitsFor()
    {
        GameController game = NewGame(Owned(ItemType.LANDMARK_01, ItemType.CELLAR_KEY));
        InventoryUI inventoryUI = game.GetUIController().inventoryUI;
        PNJ.PNJStep step = new PNJ.PNJStep { transitions = new[] { Needs(ItemType.LENS, 2), Needs(ItemType.CELLAR_KEY, 1) } };

        Assert.True(step.NeedItem(0f));
        Assert.Equal(1, step.GetNextStep(0f, inventoryUI.GetItem(ItemType.CELLAR_KEY)));
        Assert.Equal(-1, step.GetNextStep(0f, inventoryUI.GetItem(ItemType.LENS)));
        Assert.Equal(-1, step.GetNextStep(0f, inventoryUI.GetItem(ItemType.LANDMARK_01)));
        Assert.Equal(-1, step.GetNextStep(0f, null));
        Assert.Equal(-1, new PNJ.PNJStep { transitions = new[] { Needs(ItemType.CELLAR_KEY, 1) } }.GetNextStep(-1f, inventoryUI.GetItem(ItemType.CELLAR_KEY)));
    }

    private static PNJ.PNJTransition Needs(ItemType itemType, int targetState)
    {
        return new PNJ.PNJTransition { needItem = true, itemType = itemType, targetState = targetState, conditions = new AbstractInteractiveState.OperatedOperation[0] };
    }

    /// <summary>
    /// The lever's spot is marked cinematic. The bands show as soon as the click starts it, and 240
    /// frames later the lever is in state 1 and the bands are gone.
    /// </summary>
    [Fact]
    public void CinematicBandsShowWhileThePlayerPlaysACinematicSpot()
    {
        ActionInteractive lever = null;
        GameController game = NewGame(place =>
        {
            lever = Builder.Bare<ActionInteractive>("Lever", place.transform);
            lever.transform.position = new Vector3(2f, 0f, 0f);
            lever.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
            lever.gameObject.AddComponent<BoxCollider>();
            lever.nbState = 2;
            lever.interactionSpot = new InteractionSpot { targetDelta = new Vector3(0f, 0f, -1f), distanceTargetMax = 0.1f, distanceToActionMax = -1f, cinematic = true };
            lever.padInfos.dists = new float[0];
        });
        CinematicUI bands = game.GetUIController().cinematicUI;
        Assert.False(bands.gameObject.activeSelf);

        Boot.Run("click " + At(game.GetCameraController().GetCamera().WorldToScreenPoint(lever.transform.position)));
        Assert.True(bands.gameObject.activeSelf);
        Assert.True(bands.IsCinematic());
        Boot.Run("frames 240");
        Assert.Equal(1, lever.GetState());
        Assert.False(bands.IsCinematic());
        Assert.False(bands.gameObject.activeSelf);
    }

    /// <summary>
    /// Pressing and releasing Valid on the connected pad makes it the current controller.
    /// Unplugging it opens the unplugged screen and pauses the game. A mouse click then sets the
    /// controller to MOUSE, closes the screen and unpauses.
    /// </summary>
    [Fact]
    public void UnpluggedPadPausesUntilTheMouseTakesOver()
    {
        GameController game = Boot.NewGame();
        UnpluggedUI unplugged = game.GetUIController().unpluggedUI;
        Rewired.Joystick pad = Rewired.ReInput.StandInConnectJoystick("Xbox Controller");
        pad.StandInPress("Valid");
        Boot.Run("frames 5");
        pad.StandInRelease("Valid");
        Boot.Run("frames 5");
        Assert.Equal(InputsController.ControllerType.XBOX, game.GetInputsController().GetControllerType());
        Assert.False(unplugged.IsOpen());

        Rewired.ReInput.StandInDisconnectJoystick(pad);
        Boot.Run("frames 5");
        Assert.True(unplugged.IsOpen());
        Assert.True(game.GetPauseController().InPause());

        Boot.Run("click 100 100");
        Assert.Equal(InputsController.ControllerType.MOUSE, game.GetInputsController().GetControllerType());
        Assert.False(unplugged.IsOpen());
        Assert.False(game.GetPauseController().InPause());
    }
}
