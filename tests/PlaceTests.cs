/*
 * Tests place identity, per-place interactive state, and the flow between places through the
 * running game host. PlaceId and PlaceData are checked through their serialized strings, including
 * malformed input. The other tests build content into the first place through
 * GameHost.PlaceContent, a static hook run when that place loads. They start a game, drive it with
 * frame counts and scripted clicks, and check saving, returning to the title, door travel and
 * camera zooms. Every test that sets the hook clears it in finally so later tests load an empty
 * place.
 */
using System;
using UnityEngine;
using Xunit;

public class PlaceTests
{
    /// <summary>
    /// Screen-space click script used to continue the saved game from the title menu after a return
    /// to the title.
    /// </summary>
    private const string CONTINUE = "frames 60; click 960 540; click 960 640; click 960 760; click 960 640; frames 120";

    [Fact]
    public void PlaceIdRoundTripsThroughItsSavedForm()
    {
        PlaceId placeId = new PlaceId(LevelType.FABRIQUE, 12);
        Assert.Equal(placeId, new PlaceId(placeId.ToString()));
        // The saved form must avoid both GameSave separators, since place ids are embedded inside
        // save strings split on them.
        Assert.DoesNotContain(GameSave.SEPARATOR_A, placeId.ToString());
        Assert.DoesNotContain(GameSave.SEPARATOR_B, placeId.ToString());

        // A string that is not a number is expected to fall back to ABBAYE with place 0.
        Assert.Equal(new PlaceId(LevelType.ABBAYE, 0), new PlaceId("x_y"));
        // A bare level number with no place part is expected to give place 0 of that level.
        Assert.Equal(new PlaceId(LevelType.FORT, 0), new PlaceId(((int)LevelType.FORT).ToString()));
    }

    [Fact]
    public void PlaceDataKeepsItsStatesThroughItsSerializedForm()
    {
        PlaceDefinition definition = new PlaceDefinition();
        // Three interactives, each with state -1 until set.
        definition.interactivesNbStates = new int[3];
        PlaceData saved = new PlaceData(definition);
        saved.SetState(1, 2);
        PlaceData loaded = new PlaceData(definition);
        loaded.LoadData(saved.GetSerializedData());
        // Index 3 is past the three interactives and is expected to read -1 as well.
        Assert.Equal(new[] { -1, 2, -1, -1 }, new[] { loaded.GetState(0), loaded.GetState(1), loaded.GetState(2), loaded.GetState(3) });

        // A one-entry string is expected to overwrite only state 0, so state 1 keeps its 2.
        loaded.LoadData("4");
        Assert.Equal(new[] { 4, 2, -1 }, new[] { loaded.GetState(0), loaded.GetState(1), loaded.GetState(2) });
        // "a" is not a number and is expected to reset state 1 to -1; the entries after the third
        // have no interactive and are ignored.
        loaded.LoadData("1;a;3;9;9");
        Assert.Equal(new[] { 1, -1, 3, -1 }, new[] { loaded.GetState(0), loaded.GetState(1), loaded.GetState(2), loaded.GetState(3) });
    }

    [Fact]
    public void GameWaitsForTheEulaBeforeLoadingTheTower()
    {
        // A bundle controller already in the scene is the one taken
        StandIn.Reset();
        AssetBundleController found = new GameObject("Bundles").AddComponent<AssetBundleController>();
        // TryInstantiate is expected to return the controller already in the scene instead of
        // creating a second one.
        Assert.Same(found, AssetBundleController.TryInstantiate());
        Assert.False(found.HasPlaceLoader(LevelDefinition.TITLE_SCENE_NAME));

        Boot.Start();
        GameHost.Frames(200);
        // After 200 frames without accepting the EULA, neither a place nor the GameController
        // exists.
        Assert.Null(UnityEngine.Object.FindObjectOfType<PlaceController>());
        // Unity's overloaded equality is used so that a destroyed instance also counts as null.
        Assert.True(GameController.GetInstance() == null);

        Boot.Run("accept; frames 60");
        Assert.True(GameController.GetInstance().GetPlaceController().IsOnTitleScreen());

        // Accepted once for all: the next start goes straight to the title
        GameHost.Start();
        GameHost.Frames(60);
        Assert.True(GameController.GetInstance().GetPlaceController().IsOnTitleScreen());
    }

    [Fact]
    public void BackToTitleClearsTheGameAndTheSlotResumesTheSavedPlace()
    {
        InvisibleSwitch lever = null;
        Portal secondPortal = null;
        GameHost.PlaceContent = place =>
        {
            lever = Lever(place);
            secondPortal = Builder.Bare<Portal>("SecondPortal", place.transform);
            secondPortal.cameraZone = place.GetComponentInChildren<ZoneCamera>();
            secondPortal.transform.position = new Vector3(6f, 0f, 3f);
        };
        try
        {
            GameController game = Boot.NewGame();
            PlaceController placeController = game.GetPlaceController();
            Place place = placeController.GetCurrentPlace();
            PlayerController player = game.GetPlayerController();
            // Set lever state 1 and a second portal as the current one, then save the place, so
            // the continue path has something to restore.
            lever.ForceState(1, false);
            placeController.GetGameSave().SetCurrentPortal(placeController.levelDefinition.SearchPlaceId(place), Array.IndexOf(place.portals.values, secondPortal));
            placeController.GetGameSave().SavePlace(place);

            // Launching the load UI with false goes back to the title. Unity's equality makes
            // destroyed objects equal null, which shows that the game, player and place were all
            // torn down.
            game.GetUIController().loadUI.Launch(false);
            GameHost.Frames(200);
            Assert.True(game == null && player == null && place == null);
            Assert.Contains(AkSoundEngine.calls, call => call.name == "Stop_all");
            GameController title = GameController.GetInstance();
            Assert.True(title.GetPlaceController().IsOnTitleScreen());
            Assert.True(title.GetUIController().mainMenu.WaitPressButton());

            // The saved lever state comes back, and the player appears at the saved portal rather
            // than at the default entry.
            Boot.Run(CONTINUE);
            Assert.Equal(1, lever.GetState());
            Vector3 position = title.GetPlayerController().GetHumanoid().transform.position;
            Assert.True(Vector3.Distance(position, secondPortal.transform.position) < 0.5f);
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    // The title place is also the first game place: what a designer puts there waits for the player.
    [Fact]
    public void TitlePlaceHoldsPnjLockAndRevelatorWithoutAPlayer()
    {
        GameHost.PlaceContent = place =>
        {
            PNJ pnj = Builder.Child("Pnj", place.transform).AddComponent<PNJ>();
            pnj.transform.position = new Vector3(4f, 0f, 4f);
            pnj.needAgent = true;
            pnj.defaultSpot = new InteractionSpot();
            pnj.detectorTemplate = new PNJDetector { detectionType = PNJDetector.DetectionType.ALERT, lookAngleMax = 60f, lookDistMax = 12f };
            // A single step with no wait, serialized the way the inspector would store it.
            pnj.tasks = Builder.Serialized(new[] { new PNJ.PNJStep { waitType = PNJ.PNJWaitType.NONE } });
            Prefabs.Body(pnj.gameObject, "PNJ");
            Builder.Bare<UseItemInteractive>("Padlock", place.transform).needItem = ItemType.CELLAR_KEY;
            // An empty condition array: the revelator has nothing to check.
            Builder.Bare<PageRevelator>("PageRevelator", place.transform).conditions = new AbstractInteractiveState.OperatedOperation[0];
        };
        try
        {
            GameController game = Boot.NewGame();
            // The host description is expected to hold no exception text after loading this
            // content with no player.
            Assert.DoesNotContain("Exception", GameHost.Describe());
            Assert.False(game.GetPlaceController().IsOnTitleScreen());
            // Starting a game leaves the title screen, and the revelator with no conditions must
            // not make page 0 revealable by itself.
            Assert.False(game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).CanRevelePage(0));
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    [Fact]
    public void WalkingOntoTheDoorLeadsToTheLinkedPlaceAndSavesThePlaceLeft()
    {
        InvisibleSwitch lever = null;
        GameHost.PlaceContent = place => lever = Lever(place);
        try
        {
            GameController game = Boot.NewGame();
            PlaceController placeController = game.GetPlaceController();
            // Lever state 1 should be saved into place 0 when the player leaves it.
            lever.ForceState(1, false);

            // A click on the floor of the door's NavMesh area: the player walks onto it and goes through
            Boot.Run("click 960 815; frames 300");
            Assert.Equal(Places.SECOND_SCENE_NAME, placeController.GetCurrentPlace().gameObject.scene.name);
            // The save now points at place 1 of the abbey, the linked place.
            Assert.Equal(new PlaceId(LevelType.ABBAYE, 1), placeController.GetGameSave().GetCurrentPlaceId());
            Assert.Equal(1, placeController.GetGameSave().GetPlaceData(LevelType.ABBAYE, 0).GetState(0));
            Portal arrival = placeController.GetCurrentPlace().portals.Get(0);
            Vector3 player = game.GetPlayerController().GetHumanoid().transform.position;
            // The player is expected to stand within 0.5 units of portal 0's entry point in the
            // new place.
            Assert.True(Vector3.Distance(player, arrival.GetEnter()) < 0.5f);
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    [Fact]
    public void ZoomOntoAnInteractiveCameraGoesThroughTheCutoffAndComesBack()
    {
        ZoneCamera zoom = null;
        ActionInteractive wheel = null;
        GameHost.PlaceContent = place =>
        {
            zoom = Builder.Bare<ZoneCamera>("Zoom", place.transform);
            zoom.transform.position = new Vector3(2f, 2f, -1f);
            wheel = Builder.Bare<ActionInteractive>("Wheel", place.transform);
            wheel.transform.position = new Vector3(2f, 0f, 0f);
            // The OnlyCliquable layer and the box collider let the click below hit the wheel.
            wheel.gameObject.layer = LayerMask.NameToLayer("OnlyCliquable");
            wheel.gameObject.AddComponent<BoxCollider>();
            // Two states, so one interaction moves the wheel from its start to state 1.
            wheel.nbState = 2;
            wheel.interactionSpot.targetDelta = new Vector3(0f, 0f, -1f);
            // The CUTOFF camera type and target zone 1 make the interaction zoom through the
            // cutoff transition.
            wheel.interactionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.CUTOFF;
            wheel.interactionSpot.interactiveCamera.targetZoneLoader.zoneId = 1;
        };
        try
        {
            GameController game = Boot.NewGame();
            CameraController cameraController = game.GetCameraController();
            AbstractZoneCamera playerZone = cameraController.GetTargetZone();
            Vector3 screen = cameraController.GetCamera().WorldToScreenPoint(wheel.transform.position);
            // Invariant formatting keeps a dot as the decimal separator so the click script parses
            // under any culture.
            Boot.Run(FormattableString.Invariant($"click {screen.x} {screen.y}"));
            // Waits up to 300 frames for the camera to target the zoom zone, so the asserts run
            // during the transition.
            for (int i = 0; i < 300 && cameraController.GetTargetZone() != zoom; i++)
            {
                GameHost.Frames(1);
            }
            Assert.True(game.GetUIController().cutoffUI.IsOnTransition());
            Assert.Equal(zoom.transform.position, cameraController.GetCamera().transform.position);
            Assert.Contains(AkSoundEngine.calls, call => call.name == "Play_transition_zoom");

            // After 150 more frames the transition is over, the camera is back on the player's
            // zone, and the wheel has moved to state 1.
            GameHost.Frames(150);
            Assert.False(game.GetUIController().cutoffUI.IsOnTransition());
            Assert.Same(playerZone, cameraController.GetTargetZone());
            Assert.Equal(1, wheel.GetState());
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    // A saved switch of the place, the first of its interactives.
    private static InvisibleSwitch Lever(Place place)
    {
        // Gives place 0 of the abbey one saved interactive with two states, so the lever has a
        // slot in the save data. This runs inside the PlaceContent hook, so a PlaceController must
        // already exist by then.
        UnityEngine.Object.FindObjectOfType<PlaceController>().levelDefinition.abbayePlaces[0].interactivesNbStates = new int[] { 2 };
        InvisibleSwitch lever = Builder.Bare<InvisibleSwitch>("Lever", place.transform);
        // Empty condition arrays, so nothing resets or activates the lever and only ForceState
        // changes it.
        lever.resetConditions = lever.activateConditions = new AbstractInteractiveState.OperatedOperation[0];
        return lever;
    }
}
