/*
 * Builds small places in code, starts a game on each, and checks how PNJs walk their task steps,
 * talk, take items, follow one another, and detect and catch the player, and which sound calls the
 * game records. Each test hands a content callback to Start, which installs it in
 * GameHost.PlaceContent only while Boot.NewGame builds the place, so the PNJs, spots and walls
 * exist from the first frame. The test then moves time forward with Boot.Run frame and click
 * commands and reads state back. Sound checks read AkSoundEngine.calls, a list of recorded calls
 * that each hold a kind, a name, a value and a game object.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// PNJ, guards, detection and sound, placed in the place as a level designer would.
public class PnjTests
{
    /// <summary>
    /// The callback must be set before NewGame builds the place and cleared afterwards. The finally
    /// block clears it even when NewGame throws, so a failed test does not pass its content on to
    /// the next game started in the same process.
    /// </summary>
    private static GameController Start(Action<Place> content)
    {
        GameHost.PlaceContent = content;
        try
        {
            return Boot.NewGame();
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    /// <summary>
    /// Quaternion.Euler(0, angle, 0) turns the PNJ about the vertical axis, so 0 faces +z, 180
    /// faces -z and -90 faces -x; a PNJ at (0,0,5) with angle 180 faces back toward the origin. The
    /// steps become its task list in the given order. An empty list, as for the second PNJ of
    /// PnjWalksItsSteps, leaves it with no tasks. All fields are set before Prefabs.Body gives it a
    /// body.
    /// </summary>
    private static PNJ MakePnj(Place place, Vector3 position, float angle, params PNJ.PNJStep[] steps)
    {
        PNJ pnj = Builder.Child("Pnj", place.transform).AddComponent<PNJ>();
        pnj.transform.position = position;
        pnj.transform.rotation = Quaternion.Euler(0f, angle, 0f);
        pnj.needAgent = true;
        pnj.moveSpeedsRate = 1f;
        pnj.tasks = steps;
        pnj.defaultSpot = new InteractionSpot { distanceTargetMax = 1.5f, distanceToActionMax = -1f };
        pnj.padInfos = new AbstractInteractive.InteractionPadInfo { dists = new[] { 3f } };
        Prefabs.Body(pnj.gameObject, "PNJ");
        return pnj;
    }

    /// <summary>
    /// A null target leaves the step with no spot to reach. The tests use this for steps where the
    /// PNJ stays where it stands and only waits on its transitions.
    /// </summary>
    private static PNJ.PNJStep Step(AbstractInteractive target, PNJ.PNJWaitType waitType, params PNJ.PNJTransition[] transitions)
    {
        return new PNJ.PNJStep { targetSpot = target, waitType = waitType, transitions = transitions };
    }

    /// <summary>
    /// targetState is the index of the step the PNJ moves to once the transition holds: with
    /// After(0.5f, 1) on step 0, PnjWalksItsSteps expects GetState to read 1 afterwards. waitTime
    /// is compared with the time spent in the step, and the conditions are interactive states that
    /// must hold as well.
    /// </summary>
    private static PNJ.PNJTransition After(float waitTime, int targetState, params AbstractInteractiveState.OperatedOperation[] conditions)
    {
        return new PNJ.PNJTransition { waitTime = waitTime, targetState = targetState, conditions = conditions };
    }

    private static CinematicTarget Spot(Place place, Vector3 position)
    {
        CinematicTarget spot = Builder.Bare<CinematicTarget>("Spot", place.transform);
        spot.transform.position = position;
        return spot;
    }

    /// <summary>
    /// These values match the arguments the tests pass straight to SeePlayer (60 degrees, 12 m), so
    /// the direct checks and the running detector agree. alertTime, startCalmTime and calmFactor
    /// set how fast the gauge rises and falls; DetectorCalmsDownAndOnlyWatchesWhereItMay overrides
    /// the last two.
    /// </summary>
    private static PNJDetector Detector(PNJDetector.DetectionType type)
    {
        return new PNJDetector { detectionType = type, lookAngleMax = 60f, lookDistMax = 12f, listenDistMax = 1f, maxSize = 2f, alertTime = 1f, startCalmTime = 0.5f, calmFactor = 1f };
    }

    /// <summary>
    /// Gives one line of two devots runes and one sound event; PnjSpeaksItsLines looks for that
    /// event name among the recorded calls.
    /// </summary>
    private static Speech Speech()
    {
        Speech speech = new Speech();
        speech.speechLines = new[] { new SpeechLine { runes = new[] { 1, 2 }, language = LanguageType.DEVOTS } };
        speech.soundEvents = new[] { "Play_pnj_talk" };
        return speech;
    }

    /// <summary>
    /// The box is centred on center, and size gives its full extents: center y 0.5 with size y 1
    /// spans 0 to 1 m above the floor.
    /// </summary>
    private static BoxCollider Wall(Place place, Vector3 center, Vector3 size)
    {
        GameObject wall = Builder.Child("Wall", place.transform);
        wall.layer = LayerMask.NameToLayer("Decors");
        wall.transform.position = center;
        BoxCollider box = wall.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// The world point is projected through the game camera. The coordinates are then written with
    /// the invariant culture, so a value such as 512.5 goes out as "512.5" and not "512,5" on a
    /// machine whose culture uses a decimal comma.
    /// </summary>
    private static void Click(GameController game, Vector3 world)
    {
        Vector3 screen = game.GetCameraController().GetCamera().WorldToScreenPoint(world);
        Boot.Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", screen.x, screen.y));
    }

    /// <summary>
    /// A null value matches any call of that kind and name, whatever its value. Otherwise
    /// value.Equals compares boxed values, so the type counts: 2f matches a recorded float 2, but
    /// the int 2 would not.
    /// </summary>
    private static bool Posted(string kind, string name, object value = null)
    {
        return AkSoundEngine.calls.Exists(call => call.kind == kind && call.name == name && (value == null || value.Equals(call.value)));
    }

    private static float Distance(Component a, Vector3 b)
    {
        return Vector3.Distance(a.transform.position, b);
    }

    /// <summary>
    /// Step 0 waits 0.5 s and then hands over to step 1, whose spot lies 8 m away at (4,0,0). The
    /// 300 frames are expected to cover both the wait and the walk, ending within 0.2 m of the
    /// spot.
    /// </summary>
    [Fact]
    public void PnjWalksItsSteps()
    {
        PNJ pnj = null;
        Start(place =>
        {
            CinematicTarget far = Spot(place, new Vector3(4f, 0f, 0f));
            pnj = MakePnj(place, new Vector3(-4f, 0f, 0f), 0f, Step(null, PNJ.PNJWaitType.NONE, After(0.5f, 1)), Step(far, PNJ.PNJWaitType.NONE));
            // One with no step stands where it is
            MakePnj(place, new Vector3(4f, 0f, 4f), 0f);
        });
        Assert.Equal(0, pnj.GetState());
        Boot.Run("frames 300");
        // Describe is searched for the word Exception, so an error raised during the frames fails
        // the test even when the state checks would pass.
        Assert.DoesNotContain("Exception", GameHost.Describe());
        Assert.Equal(1, pnj.GetState());
        Assert.True(Distance(pnj.GetHumanoid(), new Vector3(4f, 0f, 0f)) < 0.2f);
    }

    /// <summary>
    /// Calls GetNextStep directly on a step, with no PNJ running, to pin down how transitions are
    /// chosen. The result is the target of the first listed transition whose wait, idle, item and
    /// conditions all hold, or -1 if none does.
    /// </summary>
    [Fact]
    public void StepTransitionsWaitForTimeIddlePlayerItemAndConditions()
    {
        ActionInteractive key = null;
        Place place = null;
        GameController game = Start(p =>
        {
            place = p;
            key = Builder.Bare<ActionInteractive>("Key", p.transform);
            key.nbState = 2;
        });
        AbstractInteractiveState.OperatedOperation keyUsed = new AbstractInteractiveState.OperatedOperation { associated = key, value = 1 };
        PNJ.PNJStep step = Step(null, PNJ.PNJWaitType.NONE, After(1f, 2), After(0f, 3, keyUsed));
        // Traced: 0.5 s is short of the 1 s wait and the key is still in state 0, so -1. At 1 s
        // the first transition holds, so 2. Once the key is in state 1 both hold and the first
        // listed wins, still 2. At 0.5 s only the key condition holds, so 3.
        Assert.Equal(-1, step.GetNextStep(0.5f, null));
        Assert.Equal(2, step.GetNextStep(1f, null));
        key.ForceState(1, false);
        Assert.Equal(2, step.GetNextStep(1f, null));
        Assert.Equal(3, step.GetNextStep(0.5f, null));

        // With waitPlayerIddle set, the timed transition is blocked while the player plays a
        // cinematic, so only the key transition answers. After StopCinematicSpot the timed one
        // wins again.
        step.transitions[0].waitPlayerIddle = true;
        game.GetPlayerController().LaunchCinematic();
        Assert.Equal(3, step.GetNextStep(1f, null));
        game.GetPlayerController().StopCinematicSpot();
        Assert.Equal(2, step.GetNextStep(1f, null));

        // ownedState points at the key through its index in place.allInteractives.values, so
        // whether the item counts as owned follows the key's state. At state 1 the lens is taken
        // and the step answers 1; after ForceState(0) it answers -1. The wrong item type is
        // refused even though it shares the same owned state, and a null item is refused too.
        ItemDefinition lens = new ItemDefinition { itemType = ItemType.LENS, ownedState = new AbstractInteractiveLoader { interactiveId = Array.IndexOf(place.allInteractives.values, key) } };
        ItemDefinition wrong = new ItemDefinition { itemType = ItemType.CELLAR_KEY, ownedState = lens.ownedState };
        PNJ.PNJStep give = Step(null, PNJ.PNJWaitType.NONE, new PNJ.PNJTransition { needItem = true, itemType = ItemType.LENS, targetState = 1, conditions = new AbstractInteractiveState.OperatedOperation[0] });
        Assert.True(give.NeedItem(0f));
        Assert.Equal(-1, give.GetNextStep(0f, null));
        Assert.Equal(-1, give.GetNextStep(0f, wrong));
        Assert.Equal(1, give.GetNextStep(0f, lens));
        key.ForceState(0, false);
        Assert.Equal(-1, give.GetNextStep(0f, lens));
    }

    /// <summary>
    /// Both PNJs share one Speech and a CALL_PLAYER step, and differ only in position and facing.
    /// The one 2 m away, turned toward -z, shows its bubble and posts its talk sound on its
    /// animator's object. The one at z -16 shows nothing.
    /// </summary>
    [Fact]
    public void PnjSpeaksItsLines()
    {
        PNJ seen = null;
        PNJ unseen = null;
        Start(place =>
        {
            seen = MakePnj(place, new Vector3(2f, 0f, 0f), 180f, Step(null, PNJ.PNJWaitType.CALL_PLAYER));
            unseen = MakePnj(place, new Vector3(0f, 0f, -16f), 0f, Step(null, PNJ.PNJWaitType.CALL_PLAYER));
            seen.tasks[0].speech = unseen.tasks[0].speech = Speech();
        });
        Assert.True(seen.GetSpeechUI().IsDiplayed());
        Assert.False(seen.GetSpeechUI().IsTalking());
        Assert.Contains(AkSoundEngine.calls, call => call.name == "Play_pnj_talk" && call.gameObject == seen.GetHumanoid().GetAnimator().gameObject);
        Assert.False(unseen.GetSpeechUI().IsDiplayed());
    }

    /// <summary>
    /// Clicking one metre above the PNJ's feet starts the talk. After 60 frames the bubble is up
    /// and the player is in a cinematic while the PNJ stays on step 0; after 60 more the player's
    /// spot is a talk spot. A click on the floor ends the talk, and the WAIT_TALK step's
    /// zero-second transition then moves the PNJ to step 1.
    /// </summary>
    [Fact]
    public void PnjTalksWithThePlayer()
    {
        PNJ pnj = null;
        GameController game = Start(place =>
        {
            pnj = MakePnj(place, new Vector3(0f, 0f, 2f), 180f, Step(null, PNJ.PNJWaitType.WAIT_TALK, After(0f, 1)), Step(null, PNJ.PNJWaitType.NONE));
            pnj.tasks[0].speech = Speech();
        });
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        Assert.Equal(InteractiveCursorType.TALK, pnj.GetCursorType());
        Click(game, pnj.transform.position + Vector3.up);
        Boot.Run("frames 60");
        Assert.True(pnj.GetSpeechUI().IsDiplayed());
        Assert.True(game.GetPlayerController().IsOnCinematic());
        Assert.Equal(0, pnj.GetState());
        Boot.Run("frames 60");
        Assert.Equal(SpotType.TALK, player.GetCurrentSpot().GetSpotType(player));

        Click(game, new Vector3(3f, 0f, -3f));
        Assert.False(pnj.GetSpeechUI().IsDiplayed());
        Assert.Equal(1, pnj.GetState());
    }

    /// <summary>
    /// The key starts in state 1, so an item that points at it counts as owned. A wrong item still
    /// puts the player into an action but leaves the PNJ on step 0; the 90 frames let that action
    /// end before the lens is given. The lens moves the PNJ to step 1, which waits for no item, so
    /// the PNJ then has no item receiver.
    /// </summary>
    [Fact]
    public void PnjWaitsForAndTakesAnItem()
    {
        PNJ pnj = null;
        ActionInteractive key = null;
        Place place = null;
        GameController game = Start(p =>
        {
            place = p;
            key = Builder.Bare<ActionInteractive>("Key", p.transform);
            key.initialState = 1;
            pnj = MakePnj(p, new Vector3(0f, 0f, 2f), 180f, Step(null, PNJ.PNJWaitType.NONE, new PNJ.PNJTransition { needItem = true, itemType = ItemType.LENS, targetState = 1, conditions = new AbstractInteractiveState.OperatedOperation[0] }), Step(null, PNJ.PNJWaitType.NONE));
            pnj.tasks[0].speech = Speech();
        });
        // The items use the key's index in the place's interactive list as their owned state; the
        // same loader serves both the wrong item and the lens.
        AbstractInteractiveLoader owned = new AbstractInteractiveLoader { interactiveId = Array.IndexOf(place.allInteractives.values, key) };
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        Assert.Equal(InteractiveCursorType.ITEM, pnj.GetCursorType());

        pnj.GetItemReceiver().OnItem(new ItemDefinition { itemType = ItemType.CELLAR_KEY, ownedState = owned });
        Assert.True(player.IsOnAction());
        Assert.Equal(0, pnj.GetState());
        Boot.Run("frames 90");

        pnj.GetItemReceiver().OnItem(new ItemDefinition { itemType = ItemType.LENS, ownedState = owned });
        Assert.False(player.IsOnAction());
        Assert.Equal(1, pnj.GetState());
        Assert.Null(pnj.GetItemReceiver());
    }

    /// <summary>
    /// The leader waits 1 s and then walks to (6,0,4). The follower's step 1 targets the leader
    /// itself, so the follower trails it. The player is set on a FollowSpot built from the leader's
    /// end queue. After 400 frames the test expects a line of leader, follower and player, each 0.5
    /// to 3 m from the one ahead.
    /// </summary>
    [Fact]
    public void PnjFollowsItsLeaderAndLeadsThePlayer()
    {
        PNJ leader = null;
        PNJ follower = null;
        GameController game = Start(place =>
        {
            CinematicTarget far = Spot(place, new Vector3(6f, 0f, 4f));
            leader = MakePnj(place, new Vector3(-4f, 0f, 2f), 90f, Step(null, PNJ.PNJWaitType.NONE, After(1f, 1)), Step(far, PNJ.PNJWaitType.NONE));
            follower = MakePnj(place, new Vector3(-6f, 0f, 2f), 90f, Step(null, PNJ.PNJWaitType.NONE, After(0f, 1)), Step(leader, PNJ.PNJWaitType.NONE));
            leader.follower = follower;
            leader.followerDistance = 1.5f;
            leader.followerDistanceInit = 1.5f;
            follower.followerTeleportDist = 10f;
            follower.followerDistance = 1.5f;
            follower.followableByPlayer = true;
        });
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        player.ChangeSpot(new FollowSpot(leader.GetEndQueue(), true, 0f, 20f), false);
        Boot.Run("frames 400");
        Assert.Equal(1, leader.GetState());
        Assert.True(Distance(leader.GetHumanoid(), new Vector3(6f, 0f, 4f)) < 0.2f);
        Assert.InRange(Distance(follower.GetHumanoid(), leader.GetHumanoid().transform.position), 0.5f, 3f);
        Assert.InRange(Distance(player, follower.GetHumanoid().transform.position), 0.5f, 3f);
        Assert.IsType<FollowSpot>(player.GetCurrentSpot());

        // Turning followableByPlayer off must drop the player's FollowSpot within two frames.
        follower.followableByPlayer = false;
        Boot.Run("frames 2");
        Assert.IsNotType<FollowSpot>(player.GetCurrentSpot());
    }

    /// <summary>
    /// Calls SeePlayer directly with the detector's own angle and distance. The PNJ faces -z, and a
    /// 1 m high wall stands at z -2.6. The test expects the player seen with the flag off, unseen
    /// with it on, and unseen within 7 m but seen within 12 m. Once the PNJ looks right, an angle
    /// of 60 degrees misses the player while a negative angle still sees it, and a 4 m tall wall
    /// moved to z 0 then hides it.
    /// </summary>
    [Fact]
    public void PnjSeesThePlayerWithinItsDetectorRange()
    {
        PNJ pnj = null;
        BoxCollider cover = null;
        Start(place =>
        {
            place.canCover = true;
            pnj = MakePnj(place, new Vector3(0f, 0f, 5f), 180f, Step(null, PNJ.PNJWaitType.NONE));
            pnj.detectorTemplate = Detector(PNJDetector.DetectionType.ALERT);
            cover = Wall(place, new Vector3(0f, 0.5f, -2.6f), new Vector3(2f, 1f, 0.2f));
        });
        Assert.True(pnj.SeePlayer(60f, false, 12f));
        Assert.False(pnj.SeePlayer(60f, true, 12f));
        Assert.False(pnj.SeePlayer(60f, false, 7f));
        pnj.GetHumanoid().LookToward(Vector3.right);
        Boot.Run("frames 30");
        Assert.False(pnj.SeePlayer(60f, false, 12f));
        Assert.True(pnj.SeePlayer(-1f, false, 12f));
        // The cover is moved and resized with no frames run in between, and the next check already
        // expects it to block the view.
        cover.transform.position = new Vector3(0f, 1f, 0f);
        cover.size = new Vector3(2f, 4f, 0.2f);
        Assert.False(pnj.SeePlayer(-1f, false, 12f));
    }

    /// <summary>
    /// The PNJ faces +z at first, so at start the infiltration mode is posted but gauge and halo
    /// stay hidden. Turned toward -z, 40 frames raise the gauge part way (0.3 to 0.9), change its
    /// sprite, show the halo and post the yellow trigger. 40 more frames fill it to 1, put the halo
    /// on attack and post the red trigger.
    /// </summary>
    [Fact]
    public void DetectionRaisesTheHaloAndTheGauge()
    {
        PNJ pnj = null;
        GameController game = Start(place =>
        {
            place.canCover = true;
            pnj = MakePnj(place, new Vector3(0f, 0f, 5f), 0f, Step(null, PNJ.PNJWaitType.NONE));
            pnj.detectorTemplate = Detector(PNJDetector.DetectionType.ALERT_LOOK);
        });
        DetectionHaloUI halo = game.GetUIController().detectionHaloUI;
        // The gauge taken is the first DetectionUI assigned to a detector, here the one for the
        // only PNJ that has a detector.
        DetectionUI gauge = game.GetUIController().GetDetectionUIs().Find(ui => ui.IsAssigned());
        Assert.True(Posted("PostEvent", "Play_mode_infiltration"));
        Assert.False(gauge.gameObject.activeSelf || halo.gameObject.activeSelf);

        pnj.GetHumanoid().LookToward(Vector3.back);
        Boot.Run("frames 40");
        Assert.InRange(gauge.GetDetectionLevel(), 0.3f, 0.9f);
        Assert.NotSame(gauge.jaugeImgs[0], gauge.detectionJauge.sprite);
        Assert.True(halo.gameObject.activeSelf);
        Assert.True(Posted("PostEvent", "Play_detection_yellowTrigger"));

        Boot.Run("frames 40");
        Assert.Equal(1f, gauge.GetDetectionLevel());
        Assert.True(halo.IsOnAttack());
        Assert.True(Posted("PostEvent", "Play_detection_redTrigger"));
    }

    /// <summary>
    /// startCalmTime 1 and calmFactor 0.5 slow the fall. Traced: 30 frames of sight raise the
    /// gauge. With the PNJ turned away, the level holds across the next 20 frames, drops by at
    /// least 0.1 but not to zero over the 50 after, and reaches zero with the gauge hidden after
    /// 120 more.
    /// </summary>
    [Fact]
    public void DetectorCalmsDownAndOnlyWatchesWhereItMay()
    {
        PNJ pnj = null;
        Place place = null;
        GameController game = Start(p =>
        {
            place = p;
            place.canCover = true;
            pnj = MakePnj(p, new Vector3(0f, 0f, 5f), 0f, Step(null, PNJ.PNJWaitType.NONE));
            pnj.detectorTemplate = Detector(PNJDetector.DetectionType.ALERT_LOOK);
            pnj.detectorTemplate.startCalmTime = 1f;
            pnj.detectorTemplate.calmFactor = 0.5f;
        });
        DetectionUI gauge = game.GetUIController().GetDetectionUIs().Find(ui => ui.IsAssigned());
        pnj.GetHumanoid().LookToward(Vector3.back);
        Boot.Run("frames 30");
        pnj.GetHumanoid().LookToward(Vector3.forward);
        Boot.Run("frames 20");
        float level = gauge.GetDetectionLevel();
        Boot.Run("frames 20");
        Assert.Equal(level, gauge.GetDetectionLevel());
        Boot.Run("frames 50");
        Assert.InRange(gauge.GetDetectionLevel(), 0.01f, level - 0.1f);
        Boot.Run("frames 120");
        Assert.Equal(0f, gauge.GetDetectionLevel());
        Assert.False(gauge.gameObject.activeSelf);

        // The same sight then raises nothing while place.canCover is false, nor after SetOnCatch
        // with canCover back on.
        pnj.GetHumanoid().LookToward(Vector3.back);
        place.canCover = false;
        Boot.Run("frames 30");
        Assert.Equal(0f, gauge.GetDetectionLevel());
        place.canCover = true;
        place.SetOnCatch();
        Boot.Run("frames 30");
        Assert.Equal(0f, gauge.GetDetectionLevel());
    }

    /// <summary>
    /// An ATTACK detector stands at (0,0,9) facing -z, and the click walks the player toward it.
    /// The loop runs ten frames at a time, at most 40 times, and stops as soon as the player's spot
    /// is a CaughtSpot, so the test does not rely on the exact frame of the catch.
    /// </summary>
    [Fact]
    public void PnjCatchesThePlayerWhoStartsAgainAtTheLastPortal()
    {
        PNJ pnj = null;
        Place place = null;
        GameController game = Start(p =>
        {
            place = p;
            place.canCover = true;
            pnj = MakePnj(p, new Vector3(0f, 0f, 9f), 180f, Step(null, PNJ.PNJWaitType.NONE));
            pnj.detectorTemplate = Detector(PNJDetector.DetectionType.ATTACK);
        });
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        Vector3 start = player.transform.position;
        Click(game, new Vector3(0f, 0f, 3f));
        for (int i = 0; i < 40 && !(player.GetCurrentSpot() is CaughtSpot); i++)
        {
            Boot.Run("frames 10");
        }
        Assert.IsType<CaughtSpot>(player.GetCurrentSpot());
        // While the player is caught, the place refuses a second catch, and the player has been
        // stopped at positive z, on the PNJ's side of the origin.
        Assert.False(place.CanCatchPlayer());
        Assert.True(player.transform.position.z > 0f);
        Assert.True(Posted("PostTrigger", "Courette_gameOver"));

        // 200 frames later the player is back within 0.5 m of where it started, the PNJ is back on
        // its own spot, and the place can catch again.
        Boot.Run("frames 200");
        Assert.True(Distance(player, start) < 0.5f);
        Assert.True(Distance(pnj.GetHumanoid(), new Vector3(0f, 0f, 9f)) < 0.2f);
        Assert.True(place.CanCatchPlayer());
    }

    /// <summary>
    /// The Door sits under the place's Portal and starts open in state 1; the guard starts at
    /// (4,0,-5). After 60 frames the test expects the door shut in state 0, the guard's collider on
    /// and its body moved to (0,0,-5). A click next to the guard ends in a catch and, 200 frames
    /// later, puts the player back at the start.
    /// </summary>
    [Fact]
    public void GuardCatchesThePlayerAtItsPortal()
    {
        Guard guard = null;
        Door door = null;
        GameController game = Start(place =>
        {
            place.canCover = true;
            PNJ pnj = MakePnj(place, new Vector3(0f, 0f, 5f), 180f, Step(null, PNJ.PNJWaitType.NONE));
            pnj.detectorTemplate = Detector(PNJDetector.DetectionType.ALERT_LOOK);
            Portal portal = place.GetComponentInChildren<Portal>();
            door = Builder.Bare<Door>("PortalDoor", portal.transform);
            door.nbState = 2;
            door.initialState = 1;
            guard = Builder.Child("Guard", place.transform).AddComponent<Guard>();
            guard.transform.position = new Vector3(4f, 0f, -5f);
            Prefabs.Body(guard.gameObject, "PNJ");
            portal.door = door;
            portal.guard = guard;
        });
        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        Vector3 start = player.transform.position;
        Boot.Run("frames 60");
        Assert.Equal(0, door.GetState());
        Assert.True(guard.GetComponent<Collider>().enabled);
        Assert.True(Distance(guard.GetComponentInChildren<HumanoidMove>(), new Vector3(0f, 0f, -5f)) < 0.5f);
        Click(game, new Vector3(0f, 0f, -4.5f));
        for (int i = 0; i < 40 && !(player.GetCurrentSpot() is CaughtSpot); i++)
        {
            Boot.Run("frames 10");
        }
        Assert.IsType<CaughtSpot>(player.GetCurrentSpot());
        Boot.Run("frames 200");
        Assert.True(Distance(player, start) < 0.5f);
    }

    /// <summary>
    /// The bell at (3,0,0) can be clicked and has an instant detection zone of 3 m. One PNJ at
    /// (5,0,0) with angle -90 faces it along -x. The other, 2 m away at (3,0,2), faces +z and is
    /// the target of the bell's action, which sets it to state 1.
    /// </summary>
    [Fact]
    public void HitTargetAlertsThePnj()
    {
        PNJ turned = null;
        GameController game = Start(place =>
        {
            TargetInteractive bell = Builder.Child("Bell", place.transform).AddComponent<TargetInteractive>();
            bell.transform.position = new Vector3(3f, 0f, 0f);
            bell.canBeClic = true;
            bell.instantDetectZone = 3f;
            bell.actionTimeMin = 2f;
            bell.interactionSpot = new InteractionSpot { distanceTargetMax = 1.5f, distanceToActionMax = -1f };
            bell.padInfos = new AbstractInteractive.InteractionPadInfo { dists = new float[0] };
            Prefabs.Body(bell.gameObject, "Decors");
            PNJ facing = MakePnj(place, new Vector3(5f, 0f, 0f), -90f, Step(null, PNJ.PNJWaitType.NONE));
            facing.detectorTemplate = Detector(PNJDetector.DetectionType.ALERT_LOOK);
            turned = MakePnj(place, new Vector3(3f, 0f, 2f), 0f, Step(null, PNJ.PNJWaitType.NONE), Step(null, PNJ.PNJWaitType.NONE));
            turned.detectorTemplate = Detector(PNJDetector.DetectionType.ALERT_LOOK);
            bell.actions = new[] { new TargetAction { pnj = turned, state = 1 } };
        });
        SoundUI soundUI = game.GetUIController().soundUI;
        // The click aims 0.9 m above the bell's base, and the loop then waits up to 300 frames for
        // the sound UI to show.
        Click(game, new Vector3(3f, 0.9f, 0f));
        for (int i = 0; i < 30 && !soundUI.gameObject.activeSelf; i++)
        {
            Boot.Run("frames 10");
        }
        Assert.True(soundUI.gameObject.activeSelf);
        Boot.Run("frames 2");
        // Reads the level of every assigned gauge; right after the sound the test expects one full
        // gauge and another strictly between 0 and 1.
        float[] levels = game.GetUIController().GetDetectionUIs().FindAll(ui => ui.IsAssigned()).ConvertAll(ui => ui.GetDetectionLevel()).ToArray();
        Assert.Contains(1f, levels);
        Assert.Contains(levels, level => level > 0f && level < 1f);
        Assert.Equal(1, turned.GetState());
        Boot.Run("frames 70");
        Assert.False(soundUI.gameObject.activeSelf);
    }

    /// <summary>
    /// Sets the place's floor, ambiance, reverb, music and wind, then checks the exact calls
    /// recorded. A footstep posts its event and a Material switch of Wood on the animator's object,
    /// and the place's settings post the states, events, RTPC values and switches pinned below.
    /// reverbLevel 2 is checked as the float 2f because Posted compares boxed values by type.
    /// </summary>
    [Fact]
    public void SoundsPostTheirEventsThroughSoundUtils()
    {
        PNJ pnj = null;
        WindLoopSound wind = null;
        GameController game = Start(place =>
        {
            place.floorSound = FloorSoundType.WOOD;
            place.ambiance = AmbianceSoundType.TEMPLE;
            place.reverbLevel = 2;
            place.music = MusicLoopType.JARDIN_THEATRE;
            place.windForce = 0.7f;
            wind = Builder.Child("Wind", place.transform).AddComponent<WindLoopSound>();
            wind.playSoundEvent = "Play_wind_tower";
            wind.stopSoundEvent = "Stop_wind_tower";
            CinematicTarget far = Spot(place, new Vector3(-4f, 0f, -6f));
            pnj = MakePnj(place, new Vector3(-8f, 0f, -6f), 0f, Step(null, PNJ.PNJWaitType.NONE, After(0f, 1)), Step(far, PNJ.PNJWaitType.NONE));
        });
        GameObject feet = pnj.GetHumanoid().GetAnimator().gameObject;
        pnj.GetHumanoid().GetAnimator().FootStep();
        Assert.Contains(AkSoundEngine.calls, call => call.kind == "PostEvent" && call.name == "Play_FS_Pnj" && call.gameObject == feet);
        Assert.Contains(AkSoundEngine.calls, call => call.kind == "SetSwitch" && call.name == "Material" && "Wood".Equals(call.value) && call.gameObject == feet);

        Assert.True(Posted("SetState", "SS_LevelZone", "TEMPLE"));
        Assert.True(Posted("PostEvent", "Stop_Ambiance_OPEN") && Posted("PostEvent", "Play_Ambiance_WATER"));
        Assert.True(Posted("SetRTPCValue", "Ambiance_Enclo", 2f));
        Assert.True(Posted("SetSwitch", "M_State", "Soul_Rain_Forest"));
        Assert.True(Posted("SetRTPCValue", "MUSIC_dynFilter"));

        Assert.True(Posted("PostEvent", "Play_wind_tower"));
        Assert.Contains(AkSoundEngine.calls, call => call.kind == "SetRTPCValue" && call.name == "wind_force" && 0.7f.Equals(call.value) && call.gameObject == wind.gameObject);
        Assert.False(Posted("PostEvent", "Stop_wind_tower"));
        // Through a weather, the zone's ambiance still changes with the next zone
        Place current = game.GetPlaceController().GetCurrentPlace();
        current.ambiance = AmbianceSoundType.RAIN;
        Boot.Run("frames 2");
        Assert.True(Posted("SetState", "SS_Weather", "RAIN"));
        // The recorded calls are cleared so the next check sees only what the cave ambiance posts,
        // not the earlier Water and Open events.
        AkSoundEngine.calls.Clear();
        current.ambiance = AmbianceSoundType.ABBAYE_CAVE;
        Boot.Run("frames 2");
        Assert.True(Posted("PostEvent", "Stop_Ambiance_WATER") && Posted("PostEvent", "Play_Ambiance_OPEN"));
        // The scripted click and 300 frames take the game to the second scene, where the first
        // place's wind loop must be stopped.
        Boot.Run("click 960 815; frames 300");
        Assert.Equal(Places.SECOND_SCENE_NAME, game.GetPlaceController().GetCurrentPlace().gameObject.scene.name);
        Assert.True(Posted("PostEvent", "Stop_wind_tower"));
    }
}
