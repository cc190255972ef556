using System;
using UnityEngine;
using Xunit;
using Operation = AbstractInteractiveState.OperatedOperation;
using Operator = AbstractInteractiveState.OperadedOperator;

public class InteractiveTests
{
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
        GameController.GetInstance().GetPlaceController().levelDefinition.fortPlaces[0].interactivesNbStates = new int[2];
        ExternalState carried = new ExternalState { level = LevelType.FORT };
        carried.ForceState(state);
        return carried;
    }

    private static InvisibleSwitch Switch(string name, Transform parent = null)
    {
        InvisibleSwitch flag = Builder.Bare<InvisibleSwitch>(name, parent);
        flag.activateConditions = flag.resetConditions = new Operation[0];
        return flag;
    }

    private static Transform[] Points(Transform parent, int count)
    {
        Transform[] points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = Builder.Child("Point" + i, parent).transform;
            points[i].localPosition = new Vector3(0f, i * 0.1f, 0f);
        }
        return points;
    }

    // A puzzle on the object of the look interactive that zooms onto it.
    private static T Puzzle<T>(out LookInteractive look) where T : AbstractPuzzle
    {
        look = Builder.Bare<LookInteractive>(typeof(T).Name);
        look.interactionSpot = new InteractionSpot();
        T puzzle = look.gameObject.AddComponent<T>();
        Builder.Fill(puzzle, 0);
        return puzzle;
    }

    private static void Click(Vector3 world, int frames)
    {
        Vector3 screen = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(world);
        Boot.Run(FormattableString.Invariant($"click {screen.x} {screen.y}; frames {frames}"));
    }

    private static GameController NewGameWith(Action<Place> content)
    {
        GameHost.PlaceContent = place =>
        {
            UnityEngine.Object.FindObjectOfType<PlaceController>().levelDefinition.abbayePlaces[0].interactivesNbStates = new int[] { 2, 2 };
            content(place);
        };
        try
        {
            return Boot.NewGame();
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    [Fact]
    public void ClickedLeverChangesStateAndStatesAreSavedByTheirPlace()
    {
        ActionInteractive lever = null;
        GameController game = NewGameWith(place => lever = Lever(place.transform, new Vector3(2f, 0f, 0f), 2));
        Place place = game.GetPlaceController().GetCurrentPlace();
        Assert.Equal(0, lever.GetState());

        Click(lever.transform.position, 120);
        Assert.Equal(1, lever.GetState());
        Assert.True(Vector3.Distance(game.GetPlayerController().GetHumanoid().transform.position, new Vector3(2f, 0f, -1f)) < 0.5f);
        Assert.False(game.GetPlayerController().GetHumanoid().IsOnAction());

        GameSave save = game.GetPlaceController().GetGameSave();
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
        Assert.Equal(0, new AbstractInteractiveLoader { level = LevelType.FORT, interactiveId = 1 }.GetState());
    }

    [Fact]
    public void ConditionsCompareTheStatesTheyName()
    {
        StandIn.Reset();
        InvisibleSwitch flag = Switch("Flag");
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
        Assert.True(statue.CanBeUsed(null));
        statue.useConditions = new Operation[0];
        Assert.True(statue.CanBeUsed(null));
        statue.useConditions = new[] { If(flag, Operator.EQUAL, 1), If(flag, Operator.SUPERIOR, 1) };
        Assert.False(statue.CanBeUsed(null));

        // A switch driven by conditions: an empty list never activates it
        InvisibleSwitch door = Switch("Door");
        door.Init();
        door.Loop();
        Assert.Equal(0, door.GetState());
        door.activateConditions = new[] { If(flag, Operator.EQUAL, 1) };
        door.resetConditions = new[] { If(flag, Operator.EQUAL, 0) };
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
        wheel.Init();
        Assert.Equal(2, wheel.GetState());
        wheel.StartInteraction(player, null);
        Assert.Equal(0, wheel.GetState());

        ToolStateComputer tools = Builder.Bare<ToolStateComputer>("Tools", root);
        tools.allActions = new ActionInteractive[3];
        for (int i = 0; i < tools.allActions.Length; i++)
        {
            tools.allActions[i] = Lever(root, Vector3.zero, 5);
            tools.allActions[i].stateComputer = tools;
            tools.allActions[i].Init();
        }
        tools.allActions[0].StartInteraction(player, null);
        tools.allActions[1].StartInteraction(player, null);
        Assert.Equal(1, tools.allActions[0].GetState());
        Assert.Equal(2, tools.allActions[1].GetState());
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
        wagon.Resume();
        wagon.Loop();
        Assert.Equal(1, wagon.action2.GetState());

        wagon.switchAction.ForceState(1, false);
        wagon.actionLauncher1.ForceState(1, false);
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
            puzzle.buttons[i].targets = Points(puzzle.buttons[i].transform.parent, 4);
            puzzle.buttons[i].saveButtonState = null;
        }
        look.Init();
        look.Resume();

        int[] wrong = { 2, 0, 1, 3 };
        for (int i = 0; i < wrong.Length; i++)
        {
            puzzle.ForceElementState(i, wrong[i]);
        }
        Assert.False(look.ForceQuit(null));
        puzzle.ForceElementState(2, 3);
        puzzle.ForceElementState(3, 1);
        Assert.True(look.ForceQuit(null));
        Assert.False(look.ForceQuit(null));
        Assert.Equal(1, look.GetState());
        look.OnUnZoomEnd(null);
        Assert.Equal(1, door.GetState());

        // Zooming in again shows the solution; unsolved, the sliders start from the top
        puzzle.ForceElementState(0, 0);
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
            ZoneCamera zoom = Builder.Bare<ZoneCamera>("CloseZone", place.transform);
            zoom.fieldOfView = 40f;
            zoom.transform.position = new Vector3(3f, 1f, -1.5f);
            puzzle = Puzzle<WeaponsPuzzle>(out rack);
            rack.transform.SetParent(place.transform, false);
            rack.transform.position = new Vector3(3f, 0f, 0f);
            rack.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
            rack.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
            rack.interactionSpot = Front();
            rack.interactionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.CUTOFF;
            rack.interactionSpot.interactiveCamera.targetZoneLoader.zoneId = 1;
            puzzle.weapons = new WeaponPuzzle[9];
            for (int i = 0; i < puzzle.weapons.Length; i++)
            {
                puzzle.weapons[i] = Builder.Child("Weapon" + i, rack.transform).AddComponent<WeaponPuzzle>();
                puzzle.weapons[i].puzzleElementId = i;
                puzzle.weapons[i].transform.localPosition = new Vector3(-0.8f + 0.2f * i, 1f, -0.2f);
                puzzle.weapons[i].gameObject.layer = rack.gameObject.layer;
                puzzle.weapons[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.5f, 0.1f);
            }
        });
        Assert.Equal(99, rack.GetNbState());
        Click(rack.transform.position, 120);
        Assert.True(game.GetUIController().closeZoomUI.IsOnZoom());

        int[] clicked = { 2, 4, 3, 5 };
        int[] states = { 4, 4 + 16, 8 + 16, 8 + 32 };
        for (int i = 0; i < clicked.Length; i++)
        {
            Click(puzzle.weapons[clicked[i]].transform.position, 0);
            Assert.Equal(states[i], rack.GetState());
        }
        Click(puzzle.weapons[5].transform.position, 0);
        Assert.Equal(8, rack.GetState());

        Boot.Run("press Escape; frames 90");
        Assert.False(game.GetUIController().closeZoomUI.IsOnZoom());
        Assert.False(puzzle.weapons[3].GetComponent<BoxCollider>().enabled);
        Place place = game.GetPlaceController().GetCurrentPlace();
        game.GetPlaceController().GetGameSave().SavePlace(place);
        Assert.Equal(8, game.GetPlaceController().GetGameSave().GetPlaceData(place).GetState(0));
        rack.ForceState(6, false);
        rack.Resume();
        Assert.Equal(6, rack.GetState());
    }

    [Fact]
    public void ChapelIsSolvedWithTheLensInPlaceAndTheThreeWheelsTurned()
    {
        GameController game = Boot.NewGame();
        ExternalState carried = Carried(1);
        LookInteractive look;
        ChapelPuzzle chapel = Puzzle<ChapelPuzzle>(out look);
        chapel.objectsToDestroy = new GameObject[0];
        chapel.lens.lensState = carried;
        chapel.lensOperated.conditions = new Operation[0];
        chapel.wheels = new ChapelWheelPuzzle[3];
        for (int i = 0; i < chapel.wheels.Length; i++)
        {
            chapel.wheels[i] = Builder.Make<ChapelWheelPuzzle>("Wheel" + i, look.transform);
            chapel.wheels[i].nbPositions = 4;
            chapel.wheels[i].angleStep = 90;
            chapel.wheels[i].snapAngle = 10f;
            chapel.wheels[i].rotationSpeedRate = 1f;
            chapel.wheels[i].solvePosition = i == 0 ? 1 : 3;
        }
        look.Init();
        look.Resume();
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        look.StartInteraction(player, null);

        // The first wheel is turned by a quarter with the mouse, the others are set
        Boot.Run("move 500 500");
        chapel.wheels[0].StartDrag();
        Boot.Run("move 410 500");
        chapel.wheels[0].LoopDrag(null, null);
        chapel.wheels[0].QuitDrag(null, null);
        Assert.Equal(1, chapel.wheels[0].GetState());
        Assert.True(chapel.wheels[0].IsSolved());
        chapel.ForceElementState(1, 3);
        chapel.ForceElementState(2, 2);
        look.LoopInteraction(player);
        Assert.Equal(0, look.GetState());

        chapel.lens.OnItem(new ItemDefinition { itemType = ItemType.LENS, ownedState = carried });
        Assert.Equal(1, chapel.lens.GetState());
        Assert.Equal(0, carried.GetState());
        look.LoopInteraction(player);
        Assert.Equal(0, look.GetState());

        chapel.ForceElementState(2, 3);
        look.LoopInteraction(player);
        Assert.Equal(1, look.GetState());
        Assert.True(chapel.GetComponent<Collider>().enabled);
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
            balance.buttons[i].goodWeight = 150;
            balance.buttons[i].weightIndicator = melting.weightsIndicators[i];
        }
        balance.weights = new TransmutationBalanceWeightPuzzle[3];
        for (int i = 0; i < balance.weights.Length; i++)
        {
            balance.weights[i] = Builder.Make<TransmutationBalanceWeightPuzzle>("Weight" + i, lookBalance.transform);
            balance.weights[i].puzzleElementId = 50 * (i + 1);
            balance.weights[i].panPosition = Builder.Child("OnPan" + i, balance.pan).transform;
        }
        lookMelting.Init();
        lookBalance.Init();
        lookMelting.Resume();
        lookBalance.Resume();

        // Melting before three doses, no weight, the wrong weight: an error each time
        lookMelting.StartInteraction(player, null);
        melting.ClicOnElement(0);
        GameHost.Frames(90);
        Assert.False(lookMelting.ForceQuit(player));
        Assert.Equal(0, melting.alliageFlag.GetState());
        balance.ForceElementState(0, 1);
        balance.ClicOnElement(-1);
        balance.ForceElementState(-2, 0);
        balance.ClicOnElement(-1);
        Assert.Equal(0, melting.GetState());

        for (int dose = 1; dose <= 3; dose++)
        {
            Assert.False(lookBalance.ForceQuit(player));
            balance.ForceElementState(dose - 1, 1);
            balance.ForceElementState(-3, 0);
            balance.ClicOnElement(-1);
            Assert.Equal(dose, lookMelting.GetState());
            Assert.Equal(1, melting.weightsIndicators[dose - 1].GetState());
            Assert.True(lookBalance.IsOnAction());
            for (int frame = 0; frame < 60; frame++)
            {
                lookBalance.LoopInteraction(player);
            }
            Assert.False(lookBalance.IsOnAction());
            balance.ForceElementState(-3, 0);
        }
        Assert.True(balance.lights[2].lightOn.activeSelf);
        Assert.True(lookBalance.ForceQuit(player));

        // Three doses of the good weights: the alloy is made and the player takes it
        lookMelting.StartInteraction(player, null);
        melting.ClicOnElement(0);
        Assert.Equal(0, melting.GetState());
        Assert.Equal(new[] { 1, 1, 0 }, new[] { melting.alliageFlag.GetState(), melting.goodAlliageFlag.GetState(), melting.weightsIndicators[0].GetState() });
        Assert.False(lookMelting.ForceQuit(player));
        GameHost.Frames(90);
        Assert.True(lookMelting.ForceQuit(player));
        lookMelting.OnUnZoomEnd(player);
        Assert.True(player.IsOnAction());
    }

    [Fact]
    public void ItemGivenToALockIsUsedOnceOpensTheGateAndSavesThePlace()
    {
        // Added once in game: the title loops the place without a player, which a padlock does not bear
        GameController game = NewGameWith(place => { });
        Place place = game.GetPlaceController().GetCurrentPlace();
        UseItemInteractive padlock = Builder.Bare<UseItemInteractive>("Padlock", place.transform);
        Spot(padlock, new Vector3(2f, 0f, 0f));
        padlock.interactionSpot = Front();
        padlock.needItem = ItemType.CELLAR_KEY;
        padlock.hasSavePortal = true;
        ActionInteractive gate = Lever(place.transform, new Vector3(4f, 0f, 0f), 2);
        padlock.interactiveToForces = new[] { new Portal.PortalActionInteractiveState { actionInteractive = gate, forceState = 1, conditions = new AbstractInteractiveState.InteractiveOperation[0] } };
        place.allInteractives.Scan(place);
        padlock.Init();
        padlock.Resume();
        padlock.OnChangeCamera(game.GetCameraController().GetTargetZone());
        ExternalState carried = Carried(1);

        padlock.OnItem(new ItemDefinition { itemType = ItemType.LENS, ownedState = carried });
        GameHost.Frames(90);
        Assert.Equal(0, padlock.GetState());
        padlock.OnItem(new ItemDefinition { itemType = ItemType.CELLAR_KEY, ownedState = carried });
        GameHost.Frames(240);
        Assert.Equal(1, padlock.GetState());
        Assert.Equal(1, gate.GetState());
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
        trigger.SetParent(game.GetPlayerController().GetHumanoid().transform, false);
        trigger.localPosition = Vector3.zero;
        Click(new Vector3(0f, 0f, 2f), 0);
        bool triggered = false;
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
            bell.interactionSpot.staticPosition = true;
            bell.padInfos = new AbstractInteractive.InteractionPadInfo();
            bell.actions = new TargetAction[0];
            bell.soundEvents = new[] { "Play_bell_hit" };
            stone = Builder.Bare<PickInteractive>("Stone", place.transform);
            Spot(stone, new Vector3(2f, 0f, 0f));
            stone.interactionSpot = Front();
            stone.padInfos = new AbstractInteractive.InteractionPadInfo();
            stone.targets = new AbstractTargetInteractive[] { bell };
        });
        Assert.False(bell.CanBeUsedByPlayer());
        Click(stone.transform.position, 120);
        Assert.True(bell.CanBeUsedByPlayer());
        Assert.Equal(SpotType.AIM, game.GetPlayerController().GetHumanoid().GetCurrentSpot().GetSpotType(game.GetPlayerController().GetHumanoid()));

        Click(bell.transform.position, 180);
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_bell_hit");
        Assert.False(bell.CanBeUsedByPlayer());
    }
}
