/*
 * Plays input scenarios through the game's boot commands and checks where the player ends up and
 * which spot drives it. Each test either builds a new game with NewGameWith, which hands a place
 * builder to GameHost.PlaceContent while the game boots, or boots to the menus with Boot.Start and
 * Boot.Run. Mouse input goes through text commands such as "click x y", whose screen points At
 * projects from world points through the game camera. Pad input goes through a joystick connected
 * through ReInput and its press, release and axis calls. Time moves only through GameHost.Frames
 * or a "frames n" command, so each assertion depends on the frame counts before it.
 */
using System;
using Rewired;
using UnityEngine;
using Xunit;

public class InputTests
{
    // A new game in a place holding the content, the prefabs first completed with the data.
    private static GameController NewGameWith(Action<Place> content, Action data = null)
    {
        // Set before any boot step, so whichever step builds the place runs the content.
        GameHost.PlaceContent = content;
        try
        {
            Boot.Start();
            // Runs after Boot.Start and before the new game starts, so prefabs loaded there can be
            // completed before the game uses them.
            data?.Invoke();
            Boot.Run(Boot.NEW_GAME);
            return GameController.GetInstance();
        }
        finally
        {
            // Cleared even when the boot throws, so a later test that boots without content does
            // not rebuild this test's place.
            GameHost.PlaceContent = null;
        }
    }

    // The command on the screen point where the camera shows a world point.
    private static void At(string command, Vector3 world)
    {
        Vector3 screen = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(world);
        // FormattableString.Invariant writes the coordinates with a dot as decimal separator
        // whatever the current culture, so the command text is the same on every machine.
        Boot.Run(FormattableString.Invariant($"{command} {screen.x} {screen.y}"));
    }

    // A box of the decor on the place, with the script T on it.
    private static T Block<T>(Place place, Vector3 position, Vector3 size) where T : Component
    {
        T block = Builder.Bare<T>(typeof(T).Name, place.transform);
        // Puts the box on the Decors layer, which the cover tests rely on for their walls and
        // posts.
        block.gameObject.layer = LayerMask.NameToLayer("Decors");
        // The size is the whole extent around the object's centre; for example size (4,1,1) at
        // (0,0.5,3) spans x -2 to 2 and z 2.5 to 3.5.
        block.gameObject.AddComponent<BoxCollider>().size = size;
        block.transform.position = position;
        return block;
    }

    /// <summary>
    /// A stateless lever 1 wide, 2 high and 1 deep whose interaction spot lies one unit towards -z,
    /// so a lever at (3,0,3) is used from (3,0,2), the point the click test checks; the player
    /// plays PULL there, and the pad reaches it within a distance of 3.
    /// </summary>
    private static StatelessActionInteractive Lever(Place place, Vector3 position)
    {
        StatelessActionInteractive lever = Block<StatelessActionInteractive>(place, position, new Vector3(1f, 2f, 1f));
        lever.interactionSpot = new InteractionSpot();
        lever.interactionSpot.targetDelta = new Vector3(0f, 0f, -1f);
        lever.humanoidAction = HumanoidActionType.PULL;
        lever.padInfos = new AbstractInteractive.InteractionPadInfo();
        lever.padInfos.dists = new[] { 3f };
        return lever;
    }

    // The lever's action was played (the stand-in animator keeps a trigger set).
    private static bool Pulled(HumanoidMove humanoid)
    {
        // Reads the ActionPull bool on the first Animator under the humanoid's animator object;
        // the tests take true as proof that PULL was played.
        return humanoid.GetAnimator().GetComponentInChildren<Animator>().GetBool("ActionPull");
    }

    // A PNJ that stands, then walks to the target once the game runs (without one, it stands).
    private static PNJ Pnj(Place place, Vector3 position, AbstractInteractive target)
    {
        PNJ pnj = Builder.Child("Pnj", place.transform).AddComponent<PNJ>();
        pnj.transform.position = position;
        pnj.needAgent = true;
        pnj.moveSpeedsRate = 1f;
        pnj.defaultSpot = new InteractionSpot();
        // Step 0 only waits: 0.2 seconds after the start its single transition leads to step 1,
        // whose target spot is where the PNJ walks.
        PNJ.PNJTransition walk = new PNJ.PNJTransition { waitTime = 0.2f, targetState = 1 };
        // The indices that transitions name are positions in this array, so targetState 1 is the
        // second step.
        pnj.tasks = Builder.Serialized(new[] { new PNJ.PNJStep { transitions = new[] { walk } }, new PNJ.PNJStep { targetSpot = target } });
        Prefabs.Body(pnj.gameObject, "PNJ");
        return pnj;
    }

    /// <summary>
    /// Connects a joystick and presses Valid so that the pad is the last device used; the
    /// controller test shows the game then switching to PadController, and the two frames after
    /// release let the release be read before the caller goes on.
    /// </summary>
    private static Joystick PlugPad()
    {
        Joystick pad = ReInput.StandInConnectJoystick("Xbox Controller");
        pad.StandInPress("Valid");
        GameHost.Frames(2);
        pad.StandInRelease("Valid");
        GameHost.Frames(2);
        return pad;
    }

    [Fact]
    public void ClickOnAnInteractiveWalksThePlayerToItsSpotAndUsesIt()
    {
        StatelessActionInteractive lever = null;
        GameController game = NewGameWith(place => lever = Lever(place, new Vector3(3f, 0f, 3f)));
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        // Sound calls recorded during boot are cleared so that Assert.Single counts only the hover
        // the move causes.
        AkSoundEngine.calls.Clear();

        At("move", lever.transform.position);
        Assert.Equal(InteractiveCursorType.ACTION, game.GetInputsController().GetCursorType());
        // The shown sprite is the cursorSprites entry at the cursor type's integer value, so the
        // array order must follow InteractiveCursorType.
        Assert.Same(game.cursors.cursorSprites[(int)InteractiveCursorType.ACTION], game.cursors.cursorImage.sprite);
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_world_hover");
        // The click replaces walking with an InteractionSpot on the lever at once; 240 frames then
        // suffice to reach (3,0,2) and pull.
        At("click", lever.transform.position);
        Assert.Same(lever, Assert.IsType<InteractionSpot>(humanoid.GetCurrentSpot()).GetInteractive());
        GameHost.Frames(240);
        Assert.True(Vector3.Distance(humanoid.transform.position, new Vector3(3f, 0f, 2f)) < 0.1f);
        Assert.True(Pulled(humanoid));

        // A click on the floor while the lever was in use gives a WalkSpot in place of the
        // interaction.
        At("click", new Vector3(-3f, 0f, 0f));
        Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
    }

    [Fact]
    public void PadActionUsesTheInteractiveInReachShownOnTheRadar()
    {
        StatelessActionInteractive lever = null;
        GameController game = NewGameWith(place =>
        {
            lever = Lever(place, new Vector3(2f, 0f, -3f));
            lever.hasRadar = true;
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        Joystick pad = PlugPad();
        // With the pad in use and a lever carrying hasRadar, the radar must be displayed.
        Assert.True(game.GetUIController().radarUI.IsDisplayed());

        pad.StandInPress("Action");
        GameHost.Frames(2);
        pad.StandInRelease("Action");
        // The spot is checked right after the release, with no frame in between, so the Action
        // press must select the radar's interactive at once; 120 frames then suffice for the pull.
        Assert.Same(lever, Assert.IsType<InteractionSpot>(humanoid.GetCurrentSpot()).GetInteractive());
        GameHost.Frames(120);
        Assert.True(Pulled(humanoid));
    }

    /// <summary>
    /// One frame held, then 30 frames after release, so menus and spots react before the next push;
    /// tests chain several pushes and rely on that gap.
    /// </summary>
    private static void Push(Joystick pad, string button)
    {
        pad.StandInPress(button);
        GameHost.Frames(1);
        pad.StandInRelease(button);
        GameHost.Frames(30);
    }

    // A pad alone: the menus select their first button, which its Action takes, to a new game; then the stick moves
    // the player at each push.
    [Fact]
    public void PadStartsAGameFromTheMenuAndItsStickMovesThePlayerWhilePushed()
    {
        Boot.Start();
        // The two commands run in order: the accept step, then 60 frames for the main menu to come
        // up.
        Boot.Run("accept; frames 60");
        GameController game = GameController.GetInstance();
        Joystick pad = ReInput.StandInConnectJoystick("Xbox Controller");
        // The first Valid push makes the pad the device in use, after which the menu must have
        // given focus to its play button.
        Push(pad, "Valid");
        Assert.Same(game.GetUIController().mainMenu.rootMenu.playButton, game.GetInputsController().GetOverUI());
        foreach (string button in new[] { "Action", "Action", "Action" })
        {
            Push(pad, button);
        }
        // Gives the new game 120 frames before the start position is read.
        GameHost.Frames(120);
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        Vector3 start = humanoid.transform.position;

        // Full right for 60 frames must create a PadSpot and move the player over 3 units in x
        // while running.
        pad.StandInSetAxis("MoveHorizontal", 1f);
        GameHost.Frames(60);
        PadSpot spot = Assert.IsType<PadSpot>(humanoid.GetCurrentSpot());
        Assert.True(humanoid.transform.position.x - start.x > 3f);
        Assert.True(humanoid.IsRunning());

        // Half the axis walks rather than runs, so the run threshold lies between 0.5 and 1.
        pad.StandInSetAxis("MoveHorizontal", 0.5f);
        GameHost.Frames(30);
        Assert.False(humanoid.IsRunning());

        // Releasing the stick ends the same PadSpot with SUCCESS, and the player must not drift in
        // the 30 frames after.
        pad.StandInSetAxis("MoveHorizontal", 0f);
        GameHost.Frames(30);
        Assert.Equal(SpotState.SUCCESS, spot.GetSpotState());
        Vector3 stopped = humanoid.transform.position;
        GameHost.Frames(30);
        Assert.Equal(stopped, humanoid.transform.position);

        // Pushing left after the stop starts moving again, over 1 unit back in 30 frames.
        pad.StandInSetAxis("MoveHorizontal", -1f);
        GameHost.Frames(30);
        Assert.True(stopped.x - humanoid.transform.position.x > 1f);
    }

    [Fact]
    public void ControllerFollowsTheLastDeviceUsedAndAnUnpluggedPadPausesTheGame()
    {
        GameController game = Boot.NewGame();
        UnpluggedUI unplugged = game.GetUIController().unpluggedUI;
        // A new game with no pad starts under MouseController.
        Assert.IsType<MouseController>(game.GetInputsController());
        Joystick pad = PlugPad();
        Assert.IsType<PadController>(game.GetInputsController());
        Assert.False(unplugged.IsOpen());

        // Unplugging the pad in use opens the unplugged screen and pauses within two frames;
        // plugging a pad back closes it and unpauses.
        ReInput.StandInDisconnectJoystick(pad);
        GameHost.Frames(2);
        Assert.True(unplugged.IsOpen());
        Assert.True(game.GetPauseController().InPause());
        pad = ReInput.StandInConnectJoystick("Xbox Controller");
        GameHost.Frames(2);
        Assert.False(unplugged.IsOpen());
        Assert.False(game.GetPauseController().InPause());

        // Any mouse move switches the controller back to MouseController.
        Boot.Run("move 100 100");
        Assert.IsType<MouseController>(game.GetInputsController());
        // The pad's first press is not a click of the mouse
        Vector3 start = game.GetPlayerController().GetHumanoid().transform.position;
        Push(pad, "Action");
        GameHost.Frames(60);
        // The press still switches to PadController although the player must not have moved from
        // start.
        Assert.IsType<PadController>(game.GetInputsController());
        Assert.Equal(start, game.GetPlayerController().GetHumanoid().transform.position);
    }

    [Fact]
    public void PointerOverAButtonRollsItOverUntilItLeavesAndItsClickIsTaken()
    {
        Boot.Start();
        Boot.Run("accept; frames 60; click 960 540");
        GameController game = GameController.GetInstance();
        InputsController inputs = game.GetInputsController();
        RootMainMenu root = game.GetUIController().mainMenu.rootMenu;
        AkSoundEngine.calls.Clear();

        // The test expects the play button at screen y 640 and quit at 440 on the centre column;
        // moving from one to the other moves IsOver and GetOverUI together, and a point off both
        // buttons clears them.
        Boot.Run("move 960 640");
        Assert.Same(root.playButton, inputs.GetOverUI());
        Assert.True(root.playButton.IsOver());
        // Only this first rollover is counted, as the sounds were cleared just before it.
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_generic_hover");
        Boot.Run("move 960 440");
        Assert.Same(root.quitButton, inputs.GetOverUI());
        Assert.False(root.playButton.IsOver());
        Boot.Run("move 100 1000");
        Assert.Null(inputs.GetOverUI());
        Assert.False(root.quitButton.IsOver());

        // Clicking the play button opens the save selection menu.
        Boot.Run("click 960 640");
        Assert.True(game.GetUIController().mainMenu.selectSaveMenu.IsOpen());
    }

    [Fact]
    public void ClickInFrontOfALowWallWithACoverFlagSendsThePlayerDownBehindIt()
    {
        GameController game = NewGameWith(place =>
        {
            // Cover needs canCover on both the place and the humanoid, so the test sets both.
            place.canCover = true;
            HideFlag wall = Block<HideFlag>(place, new Vector3(0f, 0.5f, 3f), new Vector3(4f, 1f, 1f));
            // Only the z side of the wall hides, towards BACK; its x sides give no cover.
            wall.xHide = HideFlag.HideFlagWay.OFF;
            wall.zHide = HideFlag.HideFlagWay.BACK;
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        humanoid.canCover = true;

        // The click at z 2 is half a unit in front of the wall's face at z 2.5, so the walk ends
        // crouched behind it with the hide normal Vector3.back and the target cursor shown.
        At("click", new Vector3(0f, 0f, 2f));
        WalkSpot spot = Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
        Assert.True(spot.GoToDown());
        Assert.Equal(Vector3.back, spot.GetNormalHide());
        Assert.True(game.targetCursor.gameObject.activeSelf);
        GameHost.Frames(240);
        Assert.True(humanoid.IsDown());
        // The crouched stop at z 2.05 lies 0.45 before the face at z 2.5.
        Assert.True(Vector3.Distance(humanoid.transform.position, new Vector3(0f, 0f, 2.05f)) < 0.15f);

        InputsController inputs = game.GetInputsController();
        // IsHide takes a viewer position and direction: seen from z 8 looking back the wall stands
        // between viewer and player, so the player is hidden; seen from z -3 looking forward the
        // wall is behind the player, so not.
        Assert.True(inputs.IsHide(humanoid, new Vector3(0f, 0f, 8f), Vector3.back));
        Assert.False(inputs.IsHide(humanoid, new Vector3(0f, 0f, -3f), Vector3.forward));
    }

    [Fact]
    public void CoverIsAFlaggedPoseAndNoneOnAPlainWallOrWhereHidingIsBlocked()
    {
        GameController game = NewGameWith(place =>
        {
            place.canCover = true;
            HideStaticFlag post = Block<HideStaticFlag>(place, new Vector3(-4f, 0.5f, 3f), new Vector3(2f, 1f, 1f));
            // The static flag's offset gives the pose at (-4,0,2): the post at (-4,0.5,3) plus
            // (0,-0.5,-1), as the target position asserts.
            post.offset = new Vector3(0f, -0.5f, -1f);
            post.down = true;
            // BACKWARD gives the hide normal Vector3.back checked below, and down makes the spot
            // crouch.
            post.hideNormal = HideStaticFlag.HideStaticFlagWay.BACKWARD;
            // A wall with a collider and no flag: a click on it stops the walk at z 2.05 with no
            // cover.
            Block<BoxCollider>(place, new Vector3(4f, 0.5f, 3f), new Vector3(2f, 1f, 1f));
            HideFlag wall = Block<HideFlag>(place, new Vector3(0f, 0.5f, 3f), new Vector3(2f, 1f, 1f));
            wall.zHide = HideFlag.HideFlagWay.BACK;
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        humanoid.canCover = true;

        At("click", new Vector3(-4f, 0.5f, 2.5f));
        WalkSpot spot = Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
        Assert.Equal(new Vector3(-4f, 0f, 2f), spot.GetTargetPosition());
        Assert.True(spot.GoToDown());
        Assert.Equal(Vector3.back, spot.GetNormalHide());

        At("click", new Vector3(4f, 0.5f, 2.5f));
        spot = Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
        Assert.False(spot.IsCover());
        Assert.True(Vector3.Distance(spot.GetTargetPosition(), new Vector3(4f, 0f, 2.05f)) < 0.01f);

        // With blockHideSpots on the current place, even the flagged wall at x 0 gives a spot
        // without cover.
        game.GetPlaceController().GetCurrentPlace().blockHideSpots = true;
        At("click", new Vector3(0f, 0.5f, 2.5f));
        Assert.False(humanoid.GetCurrentSpot().IsCover());
    }

    [Fact]
    public void WalkSpotSucceedsAtTheClickedPointAndFailsWhenEscapedOnTheWay()
    {
        GameController game = Boot.NewGame();
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();

        At("click", new Vector3(0f, 0f, 10f));
        AbstractSpot escaped = humanoid.GetCurrentSpot();
        // Escape fails the walk at once: the spot kept from before reports FAILLED, and the player
        // has covered under half of the 10 units.
        Boot.Run("press Escape");
        Assert.Equal(SpotState.FAILLED, escaped.GetSpotState());
        Assert.True(humanoid.transform.position.z < 5f);

        At("click", new Vector3(-2f, 0f, -3f));
        AbstractSpot walk = humanoid.GetCurrentSpot();
        // A second walk, started after the escape, succeeds and ends within 0.1 of the clicked
        // point.
        GameHost.Frames(120);
        Assert.Equal(SpotState.SUCCESS, walk.GetSpotState());
        Assert.True(Vector3.Distance(humanoid.transform.position, new Vector3(-2f, 0f, -3f)) < 0.1f);
    }

    [Fact]
    public void PortalSpotWalksThePlayerInWithoutInputThenLaunchesTheAutoAction()
    {
        StatelessActionInteractive lever = null;
        GameController game = NewGameWith(place =>
        {
            // The place already holds a Portal, the one the player enters through; the test moves
            // its centre and entry offsets along z.
            Portal portal = place.GetComponentInChildren<Portal>();
            portal.centerOffset = new Vector3(0f, 0f, -6f);
            portal.enterOffset = new Vector3(0f, 0f, 6f);
            lever = Lever(place, new Vector3(3f, 0f, 2f));
            Portal.PortailActionAuto action = new Portal.PortailActionAuto();
            action.actionAuto = lever;
            // An empty condition list puts no state check on the auto action.
            action.actionConditions = new AbstractInteractiveState.OperatedOperation[0];
            portal.actionsAuto = new[] { action };
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        // Right after the new game the player is still on the portal's entry spot, a TRANSITION
        // spot.
        PortalSpot spot = Assert.IsType<PortalSpot>(humanoid.GetCurrentSpot());
        Assert.Equal(SpotType.TRANSITION, spot.GetSpotType(humanoid));
        // A click during a TRANSITION spot is ignored: the same spot object stays current.
        At("click", new Vector3(-3f, 0f, -6f));
        Assert.Same(spot, humanoid.GetCurrentSpot());

        GameHost.Frames(240);
        Assert.Equal(SpotState.SUCCESS, spot.GetSpotState());
        // Once the entry has succeeded, the auto action starts the lever's interaction without any
        // click.
        Assert.Same(lever, Assert.IsType<InteractionSpot>(humanoid.GetCurrentSpot()).GetInteractive());

        // On the portal's area, only an action that can't be interrupted launches
        Portal.PortailActionAuto auto = game.GetPlaceController().GetCurrentPlace().GetComponentInChildren<Portal>().actionsAuto[0];
        Assert.False(auto.CanLaunchActionAuto(true));
        auto.cannotBeInterrupted = true;
        Assert.True(auto.CanLaunchActionAuto(true));
    }

    // A click on a PNJ followable by the player: the player follows it until Escape, which stops it where it stands.
    [Fact]
    public void AClickOnAFollowablePnjFollowsItUntilEscape()
    {
        PNJ leader = null;
        GameController game = NewGameWith(place =>
        {
            leader = Pnj(place, new Vector3(-4f, 0f, 2f), null);
            leader.followableByPlayer = true;
            leader.followerDistance = 1.5f;
            leader.followerTeleportDist = 20f;
            // Gives the pad a reach of 3 to the PNJ, which the final Action push needs.
            leader.padInfos.dists = new[] { 3f };
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        // The click aims one unit above the PNJ's root position.
        At("click", leader.transform.position + Vector3.up);
        Assert.Same(leader, Assert.IsType<FollowSpot>(humanoid.GetCurrentSpot()).GetLeader());
        GameHost.Frames(120);
        // The follower settles between 1 and 2 units from the leader, around its followerDistance
        // of 1.5.
        Assert.InRange(Vector3.Distance(leader.GetHumanoid().transform.position, humanoid.transform.position), 1f, 2f);

        Boot.Run("press Escape");
        Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
        Vector3 stopped = humanoid.transform.position;
        GameHost.Frames(60);
        // Escape leaves a WalkSpot that keeps the player within half a unit for the next 60
        // frames.
        Assert.True(Vector3.Distance(stopped, humanoid.transform.position) < 0.5f);

        // The pad's Action on its radar marker follows it again
        Push(PlugPad(), "Action");
        Assert.IsType<FollowSpot>(humanoid.GetCurrentSpot());
    }

    // The PNJ walks to the spot through the player, who is pushed back ahead of it, facing it, until it stops.
    [Fact]
    public void APnjWalkingIntoThePlayerPushesItBackFacingThePnj()
    {
        PNJ pnj = null;
        GameController game = NewGameWith(place =>
        {
            CinematicTarget spot = Builder.Bare<CinematicTarget>("Spot", place.transform);
            // The PNJ starts at (0,0,1) and walks to (0,0,-8), towards -z.
            spot.transform.position = new Vector3(0f, 0f, -8f);
            pnj = Pnj(place, new Vector3(0f, 0f, 1f), spot);
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        GameHost.Frames(300);
        // The player ends on a WalkBackSpot that has succeeded, 0.8 to 1.5 units further along -z
        // than the PNJ and facing +z, towards it.
        Assert.Equal(SpotState.SUCCESS, Assert.IsType<WalkBackSpot>(humanoid.GetCurrentSpot()).GetSpotState());
        Assert.InRange(pnj.GetHumanoid().transform.position.z - humanoid.transform.position.z, 0.8f, 1.5f);
        Assert.True(Vector3.Dot(humanoid.transform.forward, Vector3.forward) > 0.99f);
        Vector3 stopped = humanoid.transform.position;
        GameHost.Frames(30);
        Assert.Equal(stopped, humanoid.transform.position);
    }

    // The devots' two pages found filled in and checked: the language is translated, and once the journal is
    // closed the player shows its new tatoo.
    [Fact]
    public void ATranslatedLanguageGivesThePlayerItsTatoo()
    {
        GameController game = Boot.NewGame();
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        PlayerTatoo tatoo = game.GetPlayerController().tatoo;
        Journal journal = game.GetJournal();
        foreach (int pageId in new[] { 0, 1 })
        {
            PageRevelator revelator = Builder.Bare<PageRevelator>("PageRevelator");
            revelator.pageId = pageId;
            revelator.autoValidate = true;
            revelator.ForceRevelated();
        }
        // 200 frames let the forced revelations be processed before the journal is used.
        GameHost.Frames(200);
        Vector3 prev = journal.prevPage.transform.position;
        // Uses prevPage's transform position directly as the click point, then opens and closes
        // the journal; after that DEVOTS must be translated.
        Boot.Run(FormattableString.Invariant($"click {prev.x} {prev.y}; press Journal; frames 60; press Journal; frames 120"));
        Assert.True(game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).IsTranslated());
        Boot.Run("press Escape; frames 30");
        // After Escape the player is on a TatooSpot of type TRANSITION, and the DEVOTS particles,
        // indexed by the language's integer value, are lit.
        TatooSpot spot = Assert.IsType<TatooSpot>(humanoid.GetCurrentSpot());
        Assert.Equal(SpotType.TRANSITION, spot.GetSpotType(humanoid));
        Assert.True(tatoo.tatooParticles[(int)LanguageType.DEVOTS].gameObject.activeSelf);
        GameHost.Frames(60);
        // The spot succeeds within 60 frames and turns its particles off; a click then gives a
        // WalkSpot again.
        Assert.Equal(SpotState.SUCCESS, spot.GetSpotState());
        Assert.False(tatoo.tatooParticles[(int)LanguageType.DEVOTS].gameObject.activeSelf);
        At("click", new Vector3(2f, 0f, -3f));
        Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
    }

    // The pad shows the radar's marker on the interactive in reach; the mouse, once used, takes the radar away.
    [Fact]
    public void RadarMarksTheInteractiveInReachUntilTheMouseIsUsed()
    {
        StatelessActionInteractive lever = null;
        GameController game = NewGameWith(place =>
        {
            lever = Lever(place, new Vector3(2f, 0f, -3f));
            lever.hasRadar = true;
        });
        PlugPad();
        GameHost.Frames(30);
        // The marker read is radarItemTemplate; it must be active and within one pixel of the
        // screen projection of lever.GetCursorWorldPosition.
        RadarItemUI marker = game.GetUIController().radarUI.radarItemTemplate;
        Vector3 screen = game.GetCameraController().GetCamera().WorldToScreenPoint(lever.GetCursorWorldPosition());
        Assert.True(marker.gameObject.activeSelf);
        Assert.True(Vector3.Distance(screen, marker.transform.position) < 1f);

        // A mouse move and 60 frames switch to MouseController, which hides both the marker and
        // the radar.
        Boot.Run("move 100 100; frames 60");
        Assert.IsType<MouseController>(game.GetInputsController());
        Assert.False(marker.gameObject.activeSelf);
        Assert.False(game.GetUIController().radarUI.IsDisplayed());
    }

    // Terminal 0 (the place's interactive 0) in front of the start, and its travel screen: a button for itself and
    // one for a terminal found as this one is, whose portal is the start portal.
    [Fact]
    public void TravelButtonOfAFoundTerminalTeleportsThePlayerToItsPortal()
    {
        TerminalInteractive terminal = null;
        GameController game = NewGameWith(place =>
        {
            terminal = Builder.Make<TerminalInteractive>("Terminal", place.transform);
            terminal.transform.position = new Vector3(0f, 0f, 3f);
            // OnlyCliquable is also the layer the interactive tests use for clickable objects.
            terminal.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
            terminal.gameObject.AddComponent<BoxCollider>();
            // The player must arrive within 0.1 of the spot, one unit in front of the terminal;
            // the camera cuts to zone 1's ZoneCamera, built just below.
            terminal.interactionSpot = new InteractionSpot { targetDelta = new Vector3(0f, 0f, -1f), distanceTargetMax = 0.1f, distanceToActionMax = -1f };
            terminal.interactionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.CUTOFF;
            terminal.interactionSpot.interactiveCamera.targetZoneLoader.zoneId = 1;
            // An empty dists array gives the pad no reach to the terminal.
            terminal.padInfos.dists = new float[0];
            Builder.Bare<ZoneCamera>("TerminalZone", place.transform);
        }, () =>
        {
            // Runs in the data step, before the new game, so the factory given to StandIn.Prefab
            // can complete the loaded screen.
            TerminalUI screen = AssetBundle.LoadFromFile("terminal").LoadAsset<GameObject>("Terminal").GetComponent<TerminalUI>();
            StandIn.Prefab(() =>
            {
                AbstractInteractiveLoader terminal0 = new AbstractInteractiveLoader();
                // Index 0 keeps a default PortalLoader; index 1 targets ABBAYE place 0 portal 0,
                // where the player ends, on a PortalSpot at (0,0,-3).
                PortalLoader[] portals = { new PortalLoader(), new PortalLoader { level = LevelType.ABBAYE, placeId = 0, portalId = 0 } };
                // Both definitions share terminal0 as terminal and end state loader and have no
                // speeches.
                screen.terminalDefs = Array.ConvertAll(portals, portal => new TerminalDefinition { portal = portal, terminalLoader = terminal0, endStateLoader = terminal0, speechs = new TerminalDefinition.TerminalSpeech[0] });
                screen.terminalTravelUI.travelButtons = Array.ConvertAll(screen.terminalDefs, def =>
                {
                    TerminalTravelButtonUI button = Builder.Make<TerminalTravelButtonUI>("Travel", screen.terminalTravelUI.transform);
                    button.terminalTarget = def;
                    // Buttons sit at x 800 + 200 × index and y 500: 800 for definition 0 and 1000
                    // for definition 1, the point clicked later.
                    button.transform.position = new Vector3(Array.IndexOf(screen.terminalDefs, def) * 200f + 800f, 500f, 0f);
                    ((RectTransform)button.transform).sizeDelta = new Vector2(80f, 80f);
                    return button;
                });
                return screen.gameObject;
            });
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        // Clicking the terminal walks the player to it and zooms through the CUTOFF camera; 150
        // frames later the terminal screen is shown.
        At("click", terminal.transform.position);
        GameHost.Frames(150);
        Assert.True(game.GetUIController().GetTerminalUI().IsDisplayed());
        CutoffUI cutoffUI = game.GetUIController().cutoffUI;
        GameHost.Describe();
        // The second click, at (1000, 500), hits the travel button of definition 1; the player's
        // spot becomes a TeleportationSpot and the launch particles come on.
        Boot.Run("click 200 1000; click 1000 500");
        TeleportationSpot spot = Assert.IsType<TeleportationSpot>(humanoid.GetCurrentSpot());
        Assert.True(terminal.launchParticles.gameObject.activeSelf);

        // The screen unzooms from the terminal, then the teleport blinks: one transition at a time, no error.
        bool blinked = false;
        // Checks every one of 150 frames, since a check only at the end could not see two
        // transitions overlap; blinked keeps whether blink ran at any frame.
        for (int i = 0; i < 150; i++)
        {
            GameHost.Frames(1);
            Assert.False(cutoffUI.blinkUI.IsActive() && cutoffUI.unzoomUI.IsActive());
            blinked |= cutoffUI.blinkUI.IsActive();
        }
        Assert.True(blinked);
        Assert.False(cutoffUI.unzoomUI.IsActive());
        // The description must hold no "log:" entry, the test's sign that nothing was logged
        // during the transition.
        Assert.DoesNotContain("log:", GameHost.Describe());
        Assert.False(game.GetUIController().GetTerminalUI().IsDisplayed());
        Assert.Equal(SpotState.SUCCESS, spot.GetSpotState());
        Assert.IsType<PortalSpot>(humanoid.GetCurrentSpot());
        Assert.True(Vector3.Distance(humanoid.transform.position, new Vector3(0f, 0f, -3f)) < 0.1f);
        Assert.False(terminal.launchParticles.gameObject.activeSelf);
    }
}
