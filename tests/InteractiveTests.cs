/*
 * Builds interactives, switches and puzzles from bare components and checks how their integer
 * states change under clicks, conditions, items and forced states, and how places save them.
 * Several tests start a game through NewGameWith, which also gives ABBAYE place 0 two state slots,
 * and drive the player with Click, which projects a world point to the screen and runs a click
 * then some frames. Others skip the game and call Init, Resume, Loop, StartInteraction and
 * ForceState directly, Init before the others; Operate does the same for devices added after the
 * place started. States of places not loaded go through ExternalState, which Carried prepares on
 * FORT place 0.
 */
using System;
using Rewired;
using UnityEngine;
using Xunit;
using Operation = AbstractInteractiveState.OperatedOperation;
using Operator = AbstractInteractiveState.OperadedOperator;

public class InteractiveTests
{
    /// <summary>
    /// Builds one condition: the associated state compared with value by op, which
    /// ConditionsCompareTheStatesTheyName checks for each operator.
    /// </summary>
    private static Operation If(AbstractInteractiveState associated, Operator op, int value)
    {
        return new Operation { associated = associated, op = op, value = value };
    }

    // A lever as a level designer places it: a clickable collider, a spot in front of it.
    private static ActionInteractive Lever(Transform parent, Vector3 position, int nbState)
    {
        ActionInteractive lever = Builder.Bare<ActionInteractive>("Lever", parent);
        Spot(lever, position);
        lever.interactionSpot = Front();
        // nbState bounds the states an action cycles through, as the 3-state wheel going from 2 to
        // 0 shows.
        lever.nbState = nbState;
        return lever;
    }

    private static void Spot(AbstractInteractive interactive, Vector3 position)
    {
        interactive.transform.position = position;
        interactive.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
        interactive.gameObject.AddComponent<BoxCollider>();
    }

    private static InteractionSpot Front()
    {
        InteractionSpot spot = new InteractionSpot();
        spot.targetDelta = new Vector3(0f, 0f, -1f);
        return spot;
    }

    // A state of a place not loaded, as an item's: 1 while the player carries it
    private static ExternalState Carried(int state)
    {
        // Gives FORT place 0 two state slots before a state is forced on it; the tests read the
        // forced state back as slot 0 of that place's save.
        GameController.GetInstance().GetPlaceController().levelDefinition.fortPlaces[0].interactivesNbStates = new int[2];
        ExternalState carried = new ExternalState { level = LevelType.FORT };
        carried.ForceState(state);
        return carried;
    }

    private static InvisibleSwitch Switch(string name, Transform parent = null)
    {
        InvisibleSwitch flag = Builder.Bare<InvisibleSwitch>(name, parent);
        // Both condition lists share one empty array, so the switch keeps its state until a test
        // gives it conditions or forces it.
        flag.activateConditions = flag.resetConditions = new Operation[0];
        return flag;
    }

    private static Transform[] Points(Transform parent, int count)
    {
        Transform[] points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = Builder.Child("Point" + i, parent).transform;
            // Point i sits at local y i × 0.1, so a slider's places run bottom to top, point 3 at
            // 0.3.
            points[i].localPosition = new Vector3(0f, i * 0.1f, 0f);
        }
        return points;
    }

    // A puzzle on the object of the look interactive that zooms onto it, added first: the pointer finds the look all the same.
    private static T Puzzle<T>(out LookInteractive look) where T : AbstractPuzzle
    {
        // Created with no parent; callers that need the puzzle in a place reparent the look
        // afterwards, as CloseUp does.
        T puzzle = Builder.Child(typeof(T).Name, null).AddComponent<T>();
        look = puzzle.gameObject.AddComponent<LookInteractive>();
        look.gameObject.AddComponent<BoxCollider>();
        look.interactionSpot = new InteractionSpot();
        Builder.Fill(puzzle, 0);
        return puzzle;
    }

    // A puzzle seen close: a click on its look interactive zooms the camera of zone 1 onto it.
    private static T CloseUp<T>(Place place, out LookInteractive look) where T : AbstractPuzzle
    {
        ZoneCamera zoom = Builder.Bare<ZoneCamera>("CloseZone", place.transform);
        zoom.fieldOfView = 40f;
        // The close view's camera stands at (3,1,-1.5), in front of and above the look placed at
        // (3,0,0), with a field of view of 40.
        zoom.transform.position = new Vector3(3f, 1f, -1.5f);
        T puzzle = Puzzle<T>(out look);
        // SetParent with false keeps local values, then the world position is set explicitly.
        look.transform.SetParent(place.transform, false);
        look.transform.position = new Vector3(3f, 0f, 0f);
        look.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
        // A 2 by 2 face, 0.2 deep, large enough to take the clicks aimed at elements placed on it,
        // such as weapons from local x -0.8 to 0.8.
        look.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
        look.interactionSpot = Front();
        look.interactionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.CUTOFF;
        look.interactionSpot.interactiveCamera.targetZoneLoader.zoneId = 1;
        return puzzle;
    }

    private static string At(Vector3 world)
    {
        Vector3 screen = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(world);
        // Invariant formatting keeps a dot as decimal separator in the command whatever the
        // culture.
        return FormattableString.Invariant($"{screen.x} {screen.y}");
    }

    private static void Click(Vector3 world, int frames)
    {
        // With 0 frames the caller checks the state right after the click command.
        Boot.Run("click " + At(world) + "; frames " + frames);
    }

    private static GameController NewGameWith(Action<Place> content)
    {
        GameHost.PlaceContent = place =>
        {
            // ABBAYE place 0 gets two state slots, room for the two levers ClickedLever saves,
            // before the test's own objects are built.
            UnityEngine.Object.FindObjectOfType<PlaceController>().levelDefinition.abbayePlaces[0].interactivesNbStates = new int[] { 2, 2 };
            content(place);
        };
        try
        {
            return Boot.NewGame();
        }
        finally
        {
            // Cleared even when the boot throws, so the next game is built without this content.
            GameHost.PlaceContent = null;
        }
    }

    [Fact]
    public void ClickedLeverChangesStateAndStatesAreSavedByTheirPlace()
    {
        ActionInteractive lever = null;
        ActionInteractive turned = null;
        GameController game = NewGameWith(place =>
        {
            lever = Lever(place.transform, new Vector3(2f, 0f, 0f), 2);
            turned = Lever(place.transform, new Vector3(-1f, 0f, 3f), 2);
            turned.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            turned.interactionSpot.allowSeveralAngles = true;
        });
        Place place = game.GetPlaceController().GetCurrentPlace();
        // Interactive ids follow creation order: the first lever is slot 0 of the place save, as
        // the save assertion shows.
        Assert.Equal(0, lever.GetState());

        // The click walks the player to (2,0,-1), one unit in front, and turns the lever from 0 to
        // 1 within 120 frames, the action over by then.
        Click(lever.transform.position, 120);
        Assert.Equal(1, lever.GetState());
        Assert.True(Vector3.Distance(game.GetPlayerController().GetHumanoid().transform.position, new Vector3(2f, 0f, -1f)) < 0.5f);
        Assert.False(game.GetPlayerController().GetHumanoid().IsOnAction());

        GameSave save = game.GetPlaceController().GetGameSave();
        // SavePlace records the place's states; later changes do not reach the save until it runs
        // again, as the loader asserts below show.
        save.SavePlace(place);
        Assert.Equal(1, save.GetPlaceData(place).GetState(0));

        // Through a loader: the interactive of a loaded place, the save of another one (never saved: 0)
        ExternalState near = new ExternalState { level = LevelType.ABBAYE };
        near.ForceState(0);
        Assert.Equal(0, lever.GetState());
        Assert.Equal(1, save.GetPlaceData(place).GetState(0));
        ExternalState far = Carried(3);
        Assert.Equal(3, save.GetPlaceData(LevelType.FORT, 0).GetState(0));
        Assert.Equal(3, far.GetState());
        Assert.True(new ItemDefinition { ownedState = far }.IsOwned());
        // Slot 1 of FORT place 0 was never forced, so its loader reads 0.
        Assert.Equal(0, new AbstractInteractiveLoader { level = LevelType.FORT, interactiveId = 1 }.GetState());

        // A spot allowed from several angles turns with the side the player comes from, here the front
        Click(turned.transform.position, 120);
        Assert.True(Vector3.Distance(game.GetPlayerController().GetHumanoid().transform.position, new Vector3(-1f, 0f, 2f)) < 0.5f);
    }

    [Fact]
    public void ConditionsCompareTheStatesTheyName()
    {
        StandIn.Reset();
        InvisibleSwitch flag = Switch("Flag");
        // With the flag at 1 the asserts fix the comparisons as strict: SUPERIOR 0 and INFERIOR 2
        // hold, SUPERIOR 1 and INFERIOR 1 do not.
        flag.ForceState(1, false);
        Assert.True(If(flag, Operator.EQUAL, 1).IsValid());
        Assert.False(If(flag, Operator.EQUAL, 0).IsValid());
        Assert.True(If(flag, Operator.DIFFERENT, 0).IsValid());
        Assert.False(If(flag, Operator.DIFFERENT, 1).IsValid());
        Assert.True(If(flag, Operator.SUPERIOR, 0).IsValid());
        Assert.False(If(flag, Operator.SUPERIOR, 1).IsValid());
        Assert.True(If(flag, Operator.INFERIOR, 2).IsValid());
        Assert.False(If(flag, Operator.INFERIOR, 1).IsValid());

        StatelessActionInteractive statue = Builder.Bare<StatelessActionInteractive>("Statue");
        // A null or empty useConditions leaves the statue usable; with two conditions one false
        // one blocks it, here SUPERIOR 1 with the flag at 1.
        Assert.True(statue.CanBeUsed(null));
        statue.useConditions = new Operation[0];
        Assert.True(statue.CanBeUsed(null));
        statue.useConditions = new[] { If(flag, Operator.EQUAL, 1), If(flag, Operator.SUPERIOR, 1) };
        Assert.False(statue.CanBeUsed(null));

        // A switch driven by conditions: an empty list never activates it
        InvisibleSwitch door = Switch("Door");
        // Init comes before the first Loop; with both lists empty, Loop leaves the door at 0.
        door.Init();
        door.Loop();
        Assert.Equal(0, door.GetState());
        door.activateConditions = new[] { If(flag, Operator.EQUAL, 1) };
        door.resetConditions = new[] { If(flag, Operator.EQUAL, 0) };
        // Each list acts on its own: flag 1 activates the door to 1, flag 0 resets it to 0 on the
        // next Loop.
        door.Loop();
        Assert.Equal(1, door.GetState());
        flag.ForceState(0, false);
        door.Loop();
        Assert.Equal(0, door.GetState());
    }

    [Fact]
    public void ActionsCycleTheirStatesAndToolsTakeTheFirstFreeSlot()
    {
        GameController game = Boot.NewGame();
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        Transform root = game.GetPlaceController().GetCurrentPlace().transform;

        ActionInteractive wheel = Lever(root, Vector3.zero, 3);
        wheel.initialState = 2;
        // Init applies initialState 2; one interaction then wraps the 3-state wheel from 2 back to
        // 0.
        wheel.Init();
        Assert.Equal(2, wheel.GetState());
        wheel.StartInteraction(player, null);
        Assert.Equal(0, wheel.GetState());

        ToolStateComputer tools = Builder.Bare<ToolStateComputer>("Tools", root);
        tools.allActions = new ActionInteractive[3];
        for (int i = 0; i < tools.allActions.Length; i++)
        {
            tools.allActions[i] = Lever(root, Vector3.zero, 5);
            // Each action gets its stateComputer before its Init, so all three start under the
            // shared ToolStateComputer.
            tools.allActions[i].stateComputer = tools;
            tools.allActions[i].Init();
        }
        // Each used tool takes the first state no other tool holds: the first gets 1, the second
        // 2.
        tools.allActions[0].StartInteraction(player, null);
        tools.allActions[1].StartInteraction(player, null);
        Assert.Equal(1, tools.allActions[0].GetState());
        Assert.Equal(2, tools.allActions[1].GetState());
        // Resume keeps a state that no other tool shares.
        tools.allActions[1].Resume();
        Assert.Equal(2, tools.allActions[1].GetState());

        // Two tools on one slot: all go back to their initial state
        tools.allActions[2].ForceState(1, false);
        tools.allActions[2].Resume();
        Assert.Equal(new[] { 0, 0, 0 }, Array.ConvertAll(tools.allActions, a => a.GetState()));
    }

    [Fact]
    public void WagonSwapsItsActionsOnceTheSwitchIsUsed()
    {
        StandIn.Reset();
        WagonAutoLaunchPuzzle wagon = Builder.Bare<WagonAutoLaunchPuzzle>("Wagon");
        wagon.switchAction = Lever(null, Vector3.zero, 2);
        wagon.action1 = Lever(null, Vector3.zero, 2);
        wagon.action2 = Lever(null, Vector3.zero, 2);
        wagon.action2.ForceState(1, false);
        wagon.actionLauncher1 = Switch("Launcher1");
        wagon.actionLauncher2 = Switch("Launcher2");
        // Resume then Loop, with launcher1 at 0, leave action2's forced 1 in place.
        wagon.Resume();
        wagon.Loop();
        Assert.Equal(1, wagon.action2.GetState());

        wagon.switchAction.ForceState(1, false);
        wagon.actionLauncher1.ForceState(1, false);
        // With the switch used and launcher1 raised nothing swaps yet; the swap comes on the Loop
        // after launcher1 falls back to 0, giving action1 1, action2 0 and the switch back at 0.
        wagon.Loop();
        Assert.Equal(1, wagon.action2.GetState());
        wagon.actionLauncher1.ForceState(0, false);
        wagon.Loop();
        Assert.Equal(new[] { 1, 0, 0 }, new[] { wagon.action1.GetState(), wagon.action2.GetState(), wagon.switchAction.GetState() });
    }

    [Fact]
    public void ChurchLockOpensTheDoorOnlyForItsSolution()
    {
        StandIn.Reset();
        LookInteractive look;
        ChurchLockPuzzle puzzle = Puzzle<ChurchLockPuzzle>(out look);
        Door door = Builder.Bare<Door>("Door");
        look.resultInteractive = door;
        puzzle.buttons = new ChurchButtonPuzzle[4];
        for (int i = 0; i < puzzle.buttons.Length; i++)
        {
            puzzle.buttons[i] = Builder.Make<ChurchButtonPuzzle>("Button" + i, look.transform);
            // Each call adds four new points under the look, so every button gets its own points
            // at the same local heights.
            puzzle.buttons[i].targets = Points(puzzle.buttons[i].transform.parent, 4);
            puzzle.buttons[i].saveButtonState = null;
        }
        // initialDragTarget 1 shows as button 0's state 1 after Init and Resume.
        puzzle.buttons[0].initialDragTarget = 1;
        look.Init();
        look.Resume();
        Assert.Equal(1, puzzle.buttons[0].GetState());

        // In this order ForceQuit refuses; changing elements 2 and 3 to 3 and 1 then gives the
        // solution 2, 0, 3, 1.
        int[] wrong = { 2, 0, 1, 3 };
        for (int i = 0; i < wrong.Length; i++)
        {
            puzzle.ForceElementState(i, wrong[i]);
        }
        Assert.False(look.ForceQuit(null));
        puzzle.ForceElementState(2, 3);
        puzzle.ForceElementState(3, 1);
        // ForceQuit succeeds once for the solved lock and not again; the look reads 1, and the
        // door reaches 1 only once the unzoom ends.
        Assert.True(look.ForceQuit(null));
        Assert.False(look.ForceQuit(null));
        Assert.Equal(1, look.GetState());
        look.OnUnZoomEnd(null);
        Assert.Equal(1, door.GetState());

        // Zooming in again shows the solution; unsolved, the sliders start from the top
        puzzle.ForceElementState(0, 0);
        // Though button 0 was forced to 0, zooming in on the solved look sets it to its solution
        // 2; with the look reset to 0, button 2 restarts at 0.
        look.StartInteraction(null, null);
        Assert.Equal(2, puzzle.buttons[0].GetState());
        look.ForceState(0, false);
        look.StartInteraction(null, null);
        Assert.Equal(0, puzzle.buttons[2].GetState());
    }

    [Fact]
    public void WeaponsRackSeenCloseTogglesTheClickedWeaponsAndDropsTheirPairs()
    {
        LookInteractive rack = null;
        WeaponsPuzzle puzzle = null;
        GameController game = NewGameWith(place =>
        {
            puzzle = CloseUp<WeaponsPuzzle>(place, out rack);
            puzzle.weapons = new WeaponPuzzle[9];
            for (int i = 0; i < puzzle.weapons.Length; i++)
            {
                puzzle.weapons[i] = Builder.Child("Weapon" + i, rack.transform).AddComponent<WeaponPuzzle>();
                puzzle.weapons[i].puzzleElementId = i;
                // Weapons sit 0.2 apart in local x, from -0.8 to 0.8, on the rack's layer so the
                // clicks reach them.
                puzzle.weapons[i].transform.localPosition = new Vector3(-0.8f + 0.2f * i, 1f, -0.2f);
                puzzle.weapons[i].gameObject.layer = rack.gameObject.layer;
                puzzle.weapons[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.5f, 0.1f);
            }
        });
        Assert.Equal(99, rack.GetNbState());
        Click(rack.transform.position, 120);
        Assert.True(game.GetUIController().closeZoomUI.IsOnZoom());

        int[] clicked = { 2, 4, 3, 5 };
        // The rack's state holds weapon i as 1 << i: clicking 2 gives 4, then 4 adds 16 for 20,
        // then 3 gives 24 (8+16) with bit 2 dropped, then 5 gives 40 (8+32) with bit 4 dropped;
        // clicking 5 again removes it, leaving 8.
        int[] states = { 4, 4 + 16, 8 + 16, 8 + 32 };
        for (int i = 0; i < clicked.Length; i++)
        {
            Click(puzzle.weapons[clicked[i]].transform.position, 0);
            Assert.Equal(states[i], rack.GetState());
        }
        Click(puzzle.weapons[5].transform.position, 0);
        Assert.Equal(8, rack.GetState());

        // The close-zoom button unzooms, then hides
        Boot.Run("click 1820 980; frames 90");
        Assert.False(game.GetUIController().closeZoomUI.IsOnZoom());
        Assert.False(game.GetUIController().closeZoomUI.gameObject.activeSelf);
        // After leaving the close view the weapons' colliders are disabled.
        Assert.False(puzzle.weapons[3].GetComponent<BoxCollider>().enabled);
        // Once left, the pad's stick moves the player again
        ReInput.StandInConnectJoystick("Xbox Controller").StandInSetAxis("MoveHorizontal", -1f);
        GameHost.Frames(30);
        Assert.IsType<PadSpot>(game.GetPlayerController().GetHumanoid().GetCurrentSpot());
        Place place = game.GetPlaceController().GetCurrentPlace();
        game.GetPlaceController().GetGameSave().SavePlace(place);
        // Saving stores 8, the rack being slot 0 of the place.
        Assert.Equal(8, game.GetPlaceController().GetGameSave().GetPlaceData(place).GetState(0));
        rack.ForceState(6, false);
        // A state forced to 6 survives Resume unchanged.
        rack.Resume();
        Assert.Equal(6, rack.GetState());
    }

    [Fact]
    public void ChapelIsSolvedWithTheLensInPlaceAndTheThreeWheelsTurnedThenItsInscriptionOpensTheJournal()
    {
        LookInteractive look = null;
        ChapelPuzzle chapel = null;
        GameController game = NewGameWith(place =>
        {
            chapel = CloseUp<ChapelPuzzle>(place, out look);
            chapel.objectsToDestroy = new GameObject[0];
            chapel.lensOperated.conditions = new Operation[0];
            chapel.solvedInscription.inscription = new SpeechLine { language = LanguageType.DEVOTS, runes = new[] { 1 }, i18n = new I18nEntry() };
            chapel.wheels = new ChapelWheelPuzzle[3];
            for (int i = 0; i < chapel.wheels.Length; i++)
            {
                chapel.wheels[i] = Builder.Make<ChapelWheelPuzzle>("Wheel" + i, look.transform);
                chapel.wheels[i].nbPositions = 4;
                chapel.wheels[i].angleStep = 90;
                chapel.wheels[i].snapAngle = 10f;
                chapel.wheels[i].rotationSpeedRate = 1f;
                // Each wheel has 4 positions 90 degrees apart; wheel 0 solves at position 1,
                // wheels 1 and 2 at 3.
                chapel.wheels[i].solvePosition = i == 0 ? 1 : 3;
            }
            // The procession, which waits while the chapel is seen close
            PNJ procession = Builder.Bare<PNJ>("Procession", place.transform);
            procession.tasks = Builder.Serialized(new[] { new PNJ.PNJStep { waitType = PNJ.PNJWaitType.NONE } });
            look.resultInteractive = procession;
        });
        ExternalState carried = Carried(1);
        // The lens reads its state from an item carried at 1.
        chapel.lens.lensState = carried;
        Click(look.transform.position, 120);
        Assert.True(game.GetUIController().closeZoomUI.IsOnZoom());

        // The first wheel is turned by a quarter with the mouse, the others are set
        Boot.Run("move 500 500");
        chapel.wheels[0].StartDrag();
        // The pointer moves 90 pixels left between the drag's start and its loop, which must land
        // wheel 0 on position 1, its solution.
        Boot.Run("move 410 500");
        chapel.wheels[0].LoopDrag(null, null);
        chapel.wheels[0].QuitDrag(null, null);
        Assert.Equal(1, chapel.wheels[0].GetState());
        Assert.True(chapel.wheels[0].IsSolved());
        // Wheel 1 is set to its solution 3 and wheel 2 to 2, off its solution, so the look stays
        // at 0.
        chapel.ForceElementState(1, 3);
        chapel.ForceElementState(2, 2);
        GameHost.Frames(2);
        Assert.Equal(0, look.GetState());

        // Giving the lens sets it to 1 and the carried item to 0; the look still reads 0 because
        // of wheel 2.
        chapel.lens.OnItem(new ItemDefinition { itemType = ItemType.LENS, ownedState = carried });
        Assert.Equal(1, chapel.lens.GetState());
        Assert.Equal(0, carried.GetState());
        GameHost.Frames(2);
        Assert.Equal(0, look.GetState());

        // With all three wheels right and the lens in place the look reaches 1 within two frames.
        chapel.ForceElementState(2, 3);
        GameHost.Frames(2);
        Assert.Equal(1, look.GetState());

        // Solved, its inscription is pointed and opens the journal
        Boot.Run("move " + At(new Vector3(3.7f, 0.7f, 0f)));
        Assert.True(game.GetUIController().toolTipUI.gameObject.activeSelf);
        Click(new Vector3(3.7f, 0.7f, 0f), 60);
        Assert.False(game.GetJournal().IsClosed());
    }

    [Fact]
    public void BalanceDosesOnlyTheGoodWeightAndMeltingNeedsThreeDoses()
    {
        GameController game = Boot.NewGame();
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        LookInteractive lookMelting;
        TransmutationMeltingPuzzle melting = Puzzle<TransmutationMeltingPuzzle>(out lookMelting);
        LookInteractive lookBalance;
        TransmutationBalancePuzzle balance = Puzzle<TransmutationBalancePuzzle>(out lookBalance);
        melting.balancePuzzle = balance;
        melting.alliageFlag = Switch("Alliage");
        melting.goodAlliageFlag = Switch("GoodAlliage");
        melting.alliageDoorFlag = Carried(0);
        melting.weightsIndicators = new InvisibleSwitch[3];
        balance.melting = melting;
        balance.lookMelting = lookMelting;
        balance.lights = new TransmutationBalancePuzzle.TransmutationBalanceLight[3];
        balance.buttons = new TransmutationBalanceButtonPuzzle[3];
        for (int i = 0; i < balance.buttons.Length; i++)
        {
            melting.weightsIndicators[i] = Switch("Indicator" + i);
            balance.lights[i] = new TransmutationBalancePuzzle.TransmutationBalanceLight();
            balance.lights[i].lightOn = Builder.Child("On" + i, null);
            balance.lights[i].lightOff = Builder.Child("Off" + i, null);
            balance.buttons[i] = Builder.Make<TransmutationBalanceButtonPuzzle>("Button" + i, lookBalance.transform);
            balance.buttons[i].puzzleElementId = i;
            // Every button wants weight 150 and drives its own indicator, so the three doses are
            // counted apart.
            balance.buttons[i].goodWeight = 150;
            balance.buttons[i].weightIndicator = melting.weightsIndicators[i];
        }
        balance.weights = new TransmutationBalanceWeightPuzzle[3];
        for (int i = 0; i < balance.weights.Length; i++)
        {
            balance.weights[i] = Builder.Make<TransmutationBalanceWeightPuzzle>("Weight" + i, lookBalance.transform);
            // Weight i has puzzle id 50 × (i+1), that is 50, 100 and 150, the last matching
            // goodWeight.
            balance.weights[i].puzzleElementId = 50 * (i + 1);
            balance.weights[i].panPosition = Builder.Child("OnPan" + i, balance.pan).transform;
        }
        // Both looks get Init before either gets Resume.
        lookMelting.Init();
        lookBalance.Init();
        lookMelting.Resume();
        lookBalance.Resume();

        // Melting before three doses, no weight, the wrong weight: an error each time
        lookMelting.StartInteraction(player, null);
        // Melting with no dose: quitting is still refused after 90 frames and no alloy is flagged.
        melting.ClicOnElement(0);
        GameHost.Frames(90);
        Assert.False(lookMelting.ForceQuit(player));
        Assert.Equal(0, melting.alliageFlag.GetState());
        balance.ForceElementState(0, 1);
        balance.ClicOnElement(-1);
        balance.ForceElementState(-2, 0);
        balance.ClicOnElement(-1);
        // The two attempts with element -1 clicked, after forcing element 0 and element -2, leave
        // melting at 0.
        Assert.Equal(0, melting.GetState());

        for (int dose = 1; dose <= 3; dose++)
        {
            Assert.False(lookBalance.ForceQuit(player));
            // Each dose forces button dose-1 to 1 and element -3 to 0 before the click; the
            // melting look then reads the dose count and that button's indicator reads 1.
            balance.ForceElementState(dose - 1, 1);
            balance.ForceElementState(-3, 0);
            balance.ClicOnElement(-1);
            Assert.Equal(dose, lookMelting.GetState());
            Assert.Equal(1, melting.weightsIndicators[dose - 1].GetState());
            Assert.True(lookBalance.IsOnAction());
            // The balance stays on action after a dose until 60 interaction loops have run;
            // element -3 is reset for the next dose.
            for (int frame = 0; frame < 60; frame++)
            {
                lookBalance.LoopInteraction(player);
            }
            Assert.False(lookBalance.IsOnAction());
            balance.ForceElementState(-3, 0);
        }
        Assert.True(balance.lights[2].lightOn.activeSelf);
        // After three doses the third light is on and the balance can be quit.
        Assert.True(lookBalance.ForceQuit(player));

        // Three doses of the good weights: the alloy is made and the player takes it
        lookMelting.StartInteraction(player, null);
        // Melting with three good doses sets both alloy flags to 1 and puts melting and the first
        // indicator back at 0.
        melting.ClicOnElement(0);
        Assert.Equal(0, melting.GetState());
        Assert.Equal(new[] { 1, 1, 0 }, new[] { melting.alliageFlag.GetState(), melting.goodAlliageFlag.GetState(), melting.weightsIndicators[0].GetState() });
        // Quitting is refused at once and allowed after 90 frames; the end of the unzoom then puts
        // the player on an action.
        Assert.False(lookMelting.ForceQuit(player));
        GameHost.Frames(90);
        Assert.True(lookMelting.ForceQuit(player));
        lookMelting.OnUnZoomEnd(player);
        Assert.True(player.IsOnAction());
    }

    [Fact]
    public void ItemGivenToALockIsUsedOnceOpensTheGateAndSavesThePlace()
    {
        UseItemInteractive padlock = null;
        ActionInteractive gate = null;
        GameController game = NewGameWith(place =>
        {
            padlock = Builder.Bare<UseItemInteractive>("Padlock", place.transform);
            Spot(padlock, new Vector3(2f, 0f, 0f));
            padlock.interactionSpot = Front();
            padlock.needItem = ItemType.CELLAR_KEY;
            padlock.hasSavePortal = true;
            gate = Lever(place.transform, new Vector3(4f, 0f, 0f), 2);
            // Using the padlock forces the gate to state 1, with no conditions on it.
            padlock.interactiveToForces = new[] { new Portal.PortalActionInteractiveState { actionInteractive = gate, forceState = 1, conditions = new AbstractInteractiveState.InteractiveOperation[0] } };
        });
        Place place = game.GetPlaceController().GetCurrentPlace();
        ExternalState carried = Carried(1);

        // The wrong item changes nothing, even 90 frames later.
        padlock.OnItem(new ItemDefinition { itemType = ItemType.LENS, ownedState = carried });
        GameHost.Frames(90);
        Assert.Equal(0, padlock.GetState());
        padlock.OnItem(new ItemDefinition { itemType = ItemType.CELLAR_KEY, ownedState = carried });
        GameHost.Frames(240);
        Assert.Equal(1, padlock.GetState());
        Assert.Equal(1, gate.GetState());
        // With hasSavePortal the place save holds the padlock's 1 in slot 0 without the test
        // calling SavePlace.
        Assert.Equal(1, game.GetPlaceController().GetGameSave().GetPlaceData(place).GetState(0));
        Assert.False(padlock.GetComponent<BoxCollider>().enabled);
        Assert.False(padlock.CanBeUsedByPlayer());
    }

    [Fact]
    public void PlayerWalkingThroughASwitchTriggersItWhileInside()
    {
        InvisibleSwitch alarm = null;
        GameController game = NewGameWith(place =>
        {
            alarm = Switch("Alarm", place.transform);
            alarm.transform.position = new Vector3(0f, 0f, -2f);
            BoxCollider area = alarm.gameObject.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(6f, 2f, 1f);
            alarm.soundEvents = new[] { "Play_alarm" };
            alarm.autoReset = true;
        });
        // The player's trigger, kept on the player as the engine does in the game
        Transform trigger = game.GetPlayerController().collisionTrigger;
        trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        trigger.gameObject.AddComponent<PlayerCollisionTrigger>();
        // SetParent with false keeps local values, then the trigger is centred on the humanoid.
        trigger.SetParent(game.GetPlayerController().GetHumanoid().transform, false);
        trigger.localPosition = Vector3.zero;
        // The walk to (0,0,2) must cross the alarm's area, 6 wide in x and 1 deep around z -2.
        Click(new Vector3(0f, 0f, 2f), 0);
        bool triggered = false;
        // Polled every frame because autoReset returns the state to 0 once the player is out; a
        // check only at the end would see 0.
        for (int frame = 0; frame < 150; frame++)
        {
            GameHost.Frames(1);
            triggered |= alarm.GetState() == 1;
        }
        Assert.True(triggered);
        Assert.Equal(0, alarm.GetState());
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_alarm");
    }

    [Fact]
    public void PickedStoneIsThrownAtTheTargetItActivates()
    {
        PickInteractive stone = null;
        TargetInteractive bell = null;
        GameController game = NewGameWith(place =>
        {
            bell = Builder.Child("Bell", place.transform).AddComponent<TargetInteractive>();
            Spot(bell, new Vector3(-2f, 0f, 4f));
            bell.interactionSpot = Front();
            bell.padInfos = new AbstractInteractive.InteractionPadInfo();
            bell.actions = new TargetAction[0];
            bell.soundEvents = new[] { "Play_bell_hit" };
            stone = Builder.Bare<PickInteractive>("Stone", place.transform);
            Spot(stone, new Vector3(2f, 0f, 0f));
            stone.interactionSpot = Front();
            stone.padInfos = new AbstractInteractive.InteractionPadInfo();
            stone.targets = new AbstractTargetInteractive[] { bell };
        });
        // The bell can't be used before a stone is picked.
        Assert.False(bell.CanBeUsedByPlayer());
        // Picking the stone puts the player on an AIM spot and makes its target, the bell, usable.
        Click(stone.transform.position, 120);
        Assert.True(bell.CanBeUsedByPlayer());
        Assert.Equal(SpotType.AIM, game.GetPlayerController().GetHumanoid().GetCurrentSpot().GetSpotType(game.GetPlayerController().GetHumanoid()));

        // The bell is reached by a walk
        Click(bell.transform.position, 180);
        // The player stops at (-2,0,3), one unit before the bell, facing +z within 10 degrees; the
        // bell's sound plays once and it can't be used again.
        Assert.True(Vector3.Distance(game.GetPlayerController().GetHumanoid().transform.position, new Vector3(-2f, 0f, 3f)) < 0.5f);
        Assert.True(Vector3.Angle(bell.GetLookDirection(game.GetPlayerController().GetHumanoid()), Vector3.forward) < 10f);
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_bell_hit");
        Assert.False(bell.CanBeUsedByPlayer());
    }

    [Fact]
    public void GrabbedBlockIsPushedToTheCellPointedUpToAWall()
    {
        // A block on a rail of cells that the pointer aims at, grabbed by a handle, pushed from a spot reached by a walk
        DragInteractive block = null;
        NewGameWith(place =>
        {
            block = Builder.Make<DragInteractive>("Block", place.transform);
            Spot(block, new Vector3(4f, 0f, 2f));
            BoxCollider rail = block.GetComponent<BoxCollider>();
            // The rail, centred 2 units left of the block at x 4, spans x -3 to 7 in world space.
            rail.center = new Vector3(-2f, 0.5f, 0f);
            rail.size = new Vector3(10f, 1f, 1f);
            block.dragableCollider.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            block.interactionSpot = Front();
            block.interactionSpot.distanceToActionMax = -1f;
            block.scale = 1;
            block.nbState = 5;
            block.width = 1f;
            block.moveSpeed = 2f;
            PickInteractive handle = Builder.Bare<PickInteractive>("Handle", place.transform);
            Spot(handle, new Vector3(4.5f, 0f, 0.8f));
            handle.interactionSpot = Front();
            handle.padInfos = new AbstractInteractive.InteractionPadInfo();
            handle.targets = new AbstractTargetInteractive[] { block };
        });
        // The first click picks the handle, aimed at the block; the second points a place on the
        // rail.
        Click(new Vector3(4.5f, 0f, 0.8f), 240);
        Click(new Vector3(1.5f, 0.5f, 2f), 120);
        Assert.Equal(2, block.GetState());
        // State 2 puts the dragged part at x 2.
        Assert.Equal(2f, block.dragableCollider.transform.position.x, 2);

        // Pointed three cells further, the block stops one cell before the wall
        GameObject wall = Builder.Child("Wall", null);
        wall.layer = LayerMask.NameToLayer("Puzzle");
        wall.AddComponent<BoxCollider>();
        // The wall's box, Unity's default unit size, spans x -0.75 to 0.25 on the Puzzle layer;
        // pointed beyond it at x -1.5, the block ends at state 3.
        wall.transform.position = new Vector3(-0.25f, 0.5f, 2f);
        Click(new Vector3(4.5f, 0f, 0.8f), 240);
        Click(new Vector3(-1.5f, 0.5f, 2f), 120);
        Assert.Equal(3, block.GetState());
    }

    [Fact]
    public void BellsSeenCloseKeepTheirDraggedSlidersAndTheirRuneOpensTheJournalOnItsLanguage()
    {
        LookInteractive look = null;
        BellsPuzzle bells = null;
        LookRune rune = null;
        GameController game = NewGameWith(place =>
        {
            bells = CloseUp<BellsPuzzle>(place, out look);
            bells.callSwitch = Switch("Call");
            bells.buttons = new BellsButtonPuzzle[5];
            for (int i = 0; i < bells.buttons.Length; i++)
            {
                Transform rail = Builder.Child("Rail" + i, look.transform).transform;
                // Rails stand 0.25 apart in local x, one per bell.
                rail.localPosition = new Vector3(-0.6f + 0.25f * i, 0.6f, -0.2f);
                BellsButtonPuzzle bell = bells.buttons[i] = Builder.Make<BellsButtonPuzzle>("Bell" + i, look.transform);
                bell.gameObject.layer = look.gameObject.layer;
                bell.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.08f, 0.1f);
                bell.targets = Points(rail, 5);
                bell.targetSnap = 20f;
                // Each slider saves its place in its own 5-state lever, one state per place.
                bell.saveButtonState = Lever(null, Vector3.zero, 5);
            }
            rune = Builder.Make<LookRune>("Rune", bells.puzzleZoomRoot);
            rune.transform.position = new Vector3(3.65f, 1.3f, -0.2f);
            rune.gameObject.layer = look.gameObject.layer;
            rune.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.1f);
            rune.inscription.inscription = new SpeechLine { language = LanguageType.GUERRIERS, runes = new[] { 1 }, i18n = new I18nEntry() };
        });
        Click(look.transform.position, 120);
        // Zooming in marks GUERRIERS rune 1 as NEW and shows the journal open button.
        Assert.Equal(RuneStateData.NEW, game.GetLanguageController().GetLanguageData(LanguageType.GUERRIERS).GetRuneData(1).GetState());
        Assert.True(game.GetUIController().journalOpenUI.gameObject.activeSelf);
        Mouse mouse = ReInput.players.GetPlayer(0).controllers.Mouse;
        Boot.Run("move " + At(bells.buttons[0].transform.position));
        mouse.StandInPress("Action");
        // Press, two frames, move to place 3, release: the slider's save lever reads 3.
        Boot.Run("frames 2; move " + At(bells.buttons[0].targets[3].position));
        mouse.StandInRelease("Action");
        Boot.Run("frames 2");
        Assert.Equal(3, bells.buttons[0].saveButtonState.GetState());
        // Let go between two places, the slider takes the nearest
        Boot.Run("move " + At(bells.buttons[0].transform.position));
        mouse.StandInPress("Action");
        // 0.035 below place 3 (at 0.3) is nearer it than place 2 (at 0.2), 0.035 against 0.065, so
        // after 30 frames the slider sits exactly on place 3.
        Boot.Run("frames 2; move " + At(bells.buttons[0].targets[3].position - new Vector3(0f, 0.035f, 0f)));
        Assert.NotEqual(bells.buttons[0].targets[3].position, bells.buttons[0].transform.position);
        mouse.StandInRelease("Action");
        Boot.Run("frames 30");
        Assert.Equal(3, bells.buttons[0].saveButtonState.GetState());
        Assert.Equal(bells.buttons[0].targets[3].position, bells.buttons[0].transform.position);

        // Sounds are cleared so that Assert.Single counts only the rune hover.
        AkSoundEngine.calls.Clear();
        Boot.Run("move " + At(rune.transform.position));
        Assert.True(game.GetUIController().toolTipUI.gameObject.activeSelf);
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_world_rune_hover");
        // The journal opens on the rune's language, its words shown.
        Click(rune.transform.position, 60);
        Assert.True(game.GetJournal().IsOpened());
        Assert.Equal(LanguageType.GUERRIERS, game.GetJournal().GetLanguage());
        Assert.True(game.GetJournal().guerrierLanguage.gameObject.activeSelf);
        Assert.True(game.GetUIController().closeZoomUI.IsOnZoom());

        // Resumed, the sliders take their saved places, or the solution, locked, once the bells have called
        bells.buttons[1].saveButtonState.ForceState(2, false);
        // Resume reads the save levers: slider 1 forced to 2, slider 0 still at 3, the rest at 0.
        look.Resume();
        Assert.Equal(new[] { 3, 2, 0, 0, 0 }, Array.ConvertAll(bells.buttons, b => b.GetState()));
        bells.callSwitch.ForceState(1, false);
        // Once callSwitch is 1, Resume and OnZoomCut put all sliders on the solution 1, 3, 4, 2, 4
        // and disable their colliders.
        look.Resume();
        look.OnZoomCut(game.GetPlayerController().GetHumanoid());
        Assert.Equal(new[] { 1, 3, 4, 2, 4 }, Array.ConvertAll(bells.buttons, b => b.GetState()));
        Assert.False(bells.buttons[0].GetComponent<BoxCollider>().enabled);

        // The pad's stick takes a slider to the nearest place in its direction, whatever the order of the places
        PuzzleDragElementBrowser browser = new PuzzleDragElementBrowser(true, bells.buttons[2], 0, new[] { 0f, 400f, 100f, 200f, 300f }, 0);
        PadStick stick = new PadStick();
        ReInput.StandInConnectJoystick("Xbox Controller").StandInSetAxis("MoveVertical", 1f);
        // The stick reads player 0 after the joystick's axis is set.
        stick.Loop(ReInput.players.GetPlayer(0));
        AbstractPadInteractive selected = null;
        browser.UpdateSelectedInteractive(ref selected, stick, null, false);
        Assert.Equal(100f, browser.GetCursorPosition().y);
    }

    // Devices added in game, started as their place starts them
    private static void Operate(Place place)
    {
        // Scan fills allOperateds from the place; each then gets Init before its Resume.
        place.allOperateds.Scan(place);
        foreach (AbstractOperated operated in place.allOperateds)
        {
            operated.Init();
            operated.Resume();
        }
    }

    [Fact]
    public void ExilFacesScreensAndDoorMarkersShowWhatTheStatesTheyReadAllow()
    {
        GameController game = NewGameWith(place => { });
        Transform root = game.GetPlaceController().GetCurrentPlace().transform;
        ActionInteractive level = Lever(root, Vector3.zero, 3);
        ActionInteractive[] commands = { Lever(root, Vector3.zero, 2), Lever(root, Vector3.zero, 2) };
        // States set before Operate, so each device's Init and Resume read them.
        level.ForceState(2, false);
        commands[1].ForceState(1, false);
        ExilFace face = Builder.Bare<ExilFace>("Face", root);
        face.root = face.transform;
        face.levelState = level;
        face.serverState = level;
        face.commands = commands;
        ExilFaceServer serverFace = Builder.Bare<ExilFaceServer>("ServerFace", root);
        serverFace.hideState = commands[0];
        serverFace.faceState = 3;
        ExilFaceSimulation simulation = Builder.Bare<ExilFaceSimulation>("Simulation", root);
        InvisibleSwitch call = Switch("Call");
        TerminalStatusUI status = game.GetUIController().GetTerminalUI().terminalStatusUI;
        status.links = new[] { Builder.Make<TerminalStatusLinkUI>("Link", status.transform) };
        status.links[0].terminalDef = Builder.Serialized(new TerminalDefinition { linkTriggerName = "Link" });
        SpecialistScreen screen = Builder.Make<SpecialistScreen>("Specialist", root);
        screen.displayConditions = new[] { If(call, Operator.EQUAL, 1) };
        screen.linkAnimationWaitTime = screen.displayPNJWaitTime = 0.5f;
        screen.pnj = Builder.Bare<PNJ>("Specialist", screen.pnjRoot);
        screen.pnj.tasks = Builder.Serialized(new[] { new PNJ.PNJStep { waitType = PNJ.PNJWaitType.NONE } });
        screen.pnj.Init();
        Operate(root.GetComponent<Place>());

        ExilFaceUI faceUI = face.GetComponentInChildren<ExilFaceUI>();
        // With the level at 2 the face reads 0, waiting and hatched.
        Assert.Equal(0, face.GetState());
        Assert.True(faceUI.fadeAnimator.GetBool("Wait"));
        Assert.True(faceUI.hatchingImg.enabled);
        // With the level at 1 both faces read 1 after Resume, and the server face loses its
        // hatching.
        level.ForceState(1, false);
        face.Resume();
        Assert.Equal(1, face.GetState());
        Assert.Equal(1, serverFace.GetState());
        Assert.False(serverFace.GetComponentInChildren<ExilFaceUI>().hatchingImg.enabled);
        // GetComponentsInChildren counts the simulation's own transform, so it has built exactly
        // one child.
        Assert.Equal(2, simulation.GetComponentsInChildren<Transform>().Length);

        // The specialist's screen lights up, the prism plays its link, then the specialist shows
        SpecialistScreenUI screenUI = screen.GetComponentInChildren<SpecialistScreenUI>();
        Assert.Equal(0, screen.GetState());
        Assert.True(screenUI.fade.GetBool("Wait"));
        // displayConditions need call at 1; 72 frames later the screen reads 1, Activation set and
        // the prism shown, and 90 frames after that the PNJ shows as the prism hides.
        call.ForceState(1, false);
        GameHost.Frames(72);
        Assert.Equal(1, screen.GetState());
        Assert.True(screenUI.fade.GetBool("Activation"));
        Assert.True(screen.prismeRoot.gameObject.activeSelf);
        Assert.False(screen.pnjRoot.gameObject.activeSelf);
        GameHost.Frames(90);
        Assert.True(screen.pnjRoot.gameObject.activeSelf);
        Assert.False(screen.prismeRoot.gameObject.activeSelf);
        // Both steps play the switch sound, two calls in all.
        Assert.Equal(2, AkSoundEngine.calls.FindAll(c => c.name == "Play_screen_switch").Count);
        screen.Resume();
        // Resume of a screen already shown skips the animation.
        Assert.True(screenUI.fade.GetBool("SkipAnimation"));

        // The travel screen marks the specialist's door once the survivor's key is found, pulsing while it is shut
        TerminalTravelUI travel = game.GetUIController().GetTerminalUI().terminalTravelUI;
        TerminalTravelSpecialistDoorUI door = Builder.Make<TerminalTravelSpecialistDoorUI>("SpecialistDoor", travel.transform);
        travel.travelSpecialistDoors = new[] { door };
        ExternalState key = Carried(0);
        door.survivorKey = key;
        door.specialistDoor = new ExternalState { level = LevelType.FORT, interactiveId = 1 };
        travel.Display(true);
        // With the survivor's key at 0 the door marker stays hidden; at 1 it shows and pulses.
        Assert.False(door.gameObject.activeSelf);
        key.ForceState(1);
        travel.Display(true);
        Assert.True(door.gameObject.activeSelf);
        Assert.True(door.doorPulseAnimator.GetBool("Pulse"));
        // Pulse is cleared so the next Display shows whether it is set again; with the door at 1
        // it is not.
        door.doorPulseAnimator.ResetTrigger("Pulse");
        ((ExternalState)door.specialistDoor).ForceState(1);
        travel.Display(true);
        Assert.False(door.doorPulseAnimator.GetBool("Pulse"));
    }

    [Fact]
    public void CafeteriaServesAtEachStepOfItsClockAndTheFarBellRingsThen()
    {
        GameController game = NewGameWith(place => { });
        Place place = game.GetPlaceController().GetCurrentPlace();
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        // Set after the game started but before Operate, and the clock reads 5.
        game.initialClockTime = 5f;
        CafeteriaClockPuzzle clock = Builder.Make<CafeteriaClockPuzzle>("Clock", place.transform);
        clock.stepDuration = 10f;
        clock.servingDuration = 2f;
        clock.nbServing = 3;
        clock.autoCloseDoor.ForceState(1, false);
        clock.soundEvents = new[] { "Play_clock_bell" };
        CafeteriaRingPuzzle ring = Builder.Bare<CafeteriaRingPuzzle>("Ring", place.transform);
        ring.firstTimeFlag = Carried(1);
        ring.stepDuration = 10f;
        ring.servingDuration = 2f;
        ring.bellDistance = 40;
        ring.soundEvents = new[] { "Play_ring" };
        Operate(place);
        Assert.Equal(5f, game.GetClockTime(), 1);
        Assert.Equal(1, clock.firstTimeFlag.GetState());
        Assert.Equal(new[] { 0, 0 }, new[] { clock.GetState(), ring.GetState() });
        // Operate sets the clock's firstTimeFlag to 1 and sends Bell_distance with the ring's 40.
        Assert.Contains(AkSoundEngine.calls, c => c.name == "Bell_distance" && (float)c.value == 40f);

        // Serving starts while the player walks away: the bells ring and the walk stops
        Click(new Vector3(-15f, 0f, -3f), 280);
        Assert.Equal(new[] { 3, 1 }, new[] { clock.GetState(), ring.GetState() });
        Assert.Single(AkSoundEngine.calls, c => c.name == "Play_clock_bell");
        Assert.Single(AkSoundEngine.calls, c => c.name == "Play_ring");
        // The needle turns 360 degrees per 30 of clock time, three steps of 10, for example 180
        // degrees at time 15; up to 1 degree behind is allowed.
        Assert.InRange(clock.needle.localEulerAngles.z, game.GetClockTime() / 30f * 360f - 1f, game.GetClockTime() / 30f * 360f);
        float stopped = player.transform.position.x;
        GameHost.Frames(120);
        // The walk has stopped: 120 frames later x is unchanged, and the clock reads 1 and the
        // ring 0.
        Assert.Equal(stopped, player.transform.position.x, 1);
        Assert.Equal(new[] { 1, 0 }, new[] { clock.GetState(), ring.GetState() });
        // Forcing autoCloseDoor to 0 puts the clock at 3 at once.
        clock.autoCloseDoor.ForceState(0, false);
        Assert.Equal(3, clock.GetState());
    }
}
