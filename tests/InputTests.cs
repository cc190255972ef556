using System;
using Rewired;
using UnityEngine;
using Xunit;

public class InputTests
{
    private static GameController NewGameWith(Action<Place> content)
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

    // The command on the screen point where the camera shows a world point.
    private static void At(string command, Vector3 world)
    {
        Vector3 screen = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(world);
        Boot.Run(FormattableString.Invariant($"{command} {screen.x} {screen.y}"));
    }

    // A box of the decor on the place, with the script T on it.
    private static T Block<T>(Place place, Vector3 position, Vector3 size) where T : Component
    {
        T block = Builder.Bare<T>(typeof(T).Name, place.transform);
        block.gameObject.layer = LayerMask.NameToLayer("Decors");
        block.gameObject.AddComponent<BoxCollider>().size = size;
        block.transform.position = position;
        return block;
    }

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
        return humanoid.GetAnimator().GetComponentInChildren<Animator>().GetBool("ActionPull");
    }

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
        AkSoundEngine.calls.Clear();

        At("move", lever.transform.position);
        Assert.Equal(InteractiveCursorType.ACTION, game.GetInputsController().GetCursorType());
        Assert.Same(game.cursors.cursorSprites[(int)InteractiveCursorType.ACTION], game.cursors.cursorImage.sprite);
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_world_hover");
        At("click", lever.transform.position);
        Assert.Same(lever, Assert.IsType<InteractionSpot>(humanoid.GetCurrentSpot()).GetInteractive());
        GameHost.Frames(240);
        Assert.True(Vector3.Distance(humanoid.transform.position, new Vector3(3f, 0f, 2f)) < 0.1f);
        Assert.True(Pulled(humanoid));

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
        Assert.True(game.GetUIController().radarUI.IsDisplayed());

        pad.StandInPress("Action");
        GameHost.Frames(2);
        pad.StandInRelease("Action");
        Assert.Same(lever, Assert.IsType<InteractionSpot>(humanoid.GetCurrentSpot()).GetInteractive());
        GameHost.Frames(120);
        Assert.True(Pulled(humanoid));
    }

    [Fact]
    public void StickMovesThePlayerWhilePushedAndRunsOnlyWhenPushedFully()
    {
        GameController game = Boot.NewGame();
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        Vector3 start = humanoid.transform.position;
        Joystick pad = ReInput.StandInConnectJoystick("Xbox Controller");

        pad.StandInSetAxis("MoveHorizontal", 1f);
        GameHost.Frames(60);
        PadSpot spot = Assert.IsType<PadSpot>(humanoid.GetCurrentSpot());
        Assert.True(humanoid.transform.position.x - start.x > 3f);
        Assert.True(humanoid.IsRunning());

        pad.StandInSetAxis("MoveHorizontal", 0.5f);
        GameHost.Frames(30);
        Assert.False(humanoid.IsRunning());

        pad.StandInSetAxis("MoveHorizontal", 0f);
        GameHost.Frames(30);
        Assert.Equal(SpotState.SUCCESS, spot.GetSpotState());
        Vector3 stopped = humanoid.transform.position;
        GameHost.Frames(30);
        Assert.Equal(stopped, humanoid.transform.position);
    }

    [Fact]
    public void ControllerFollowsTheLastDeviceUsedAndAnUnpluggedPadPausesTheGame()
    {
        GameController game = Boot.NewGame();
        UnpluggedUI unplugged = game.GetUIController().unpluggedUI;
        Assert.IsType<MouseController>(game.GetInputsController());
        Joystick pad = PlugPad();
        Assert.IsType<PadController>(game.GetInputsController());
        Assert.False(unplugged.IsOpen());

        ReInput.StandInDisconnectJoystick(pad);
        GameHost.Frames(2);
        Assert.True(unplugged.IsOpen());
        Assert.True(game.GetPauseController().InPause());
        ReInput.StandInConnectJoystick("Xbox Controller");
        GameHost.Frames(2);
        Assert.False(unplugged.IsOpen());
        Assert.False(game.GetPauseController().InPause());

        Boot.Run("move 100 100");
        Assert.IsType<MouseController>(game.GetInputsController());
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

        Boot.Run("move 960 640");
        Assert.Same(root.playButton, inputs.GetOverUI());
        Assert.True(root.playButton.IsOver());
        Assert.Single(AkSoundEngine.calls, call => call.name == "Play_generic_hover");
        Boot.Run("move 960 440");
        Assert.Same(root.quitButton, inputs.GetOverUI());
        Assert.False(root.playButton.IsOver());
        Boot.Run("move 100 1000");
        Assert.Null(inputs.GetOverUI());
        Assert.False(root.quitButton.IsOver());

        Boot.Run("click 960 640");
        Assert.True(game.GetUIController().mainMenu.selectSaveMenu.IsOpen());
    }

    [Fact]
    public void ClickInFrontOfALowWallWithACoverFlagSendsThePlayerDownBehindIt()
    {
        GameController game = NewGameWith(place =>
        {
            place.canCover = true;
            HideFlag wall = Block<HideFlag>(place, new Vector3(0f, 0.5f, 3f), new Vector3(4f, 1f, 1f));
            wall.xHide = HideFlag.HideFlagWay.OFF;
            wall.zHide = HideFlag.HideFlagWay.BACK;
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        humanoid.canCover = true;

        At("click", new Vector3(0f, 0f, 2f));
        WalkSpot spot = Assert.IsType<WalkSpot>(humanoid.GetCurrentSpot());
        Assert.True(spot.GoToDown());
        Assert.Equal(Vector3.back, spot.GetNormalHide());
        Assert.True(game.targetCursor.gameObject.activeSelf);
        GameHost.Frames(240);
        Assert.True(humanoid.IsDown());
        Assert.True(Vector3.Distance(humanoid.transform.position, new Vector3(0f, 0f, 2.05f)) < 0.15f);

        InputsController inputs = game.GetInputsController();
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
            post.offset = new Vector3(0f, -0.5f, -1f);
            post.down = true;
            post.hideNormal = HideStaticFlag.HideStaticFlagWay.BACKWARD;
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
        Boot.Run("press Escape");
        Assert.Equal(SpotState.FAILLED, escaped.GetSpotState());
        Assert.True(humanoid.transform.position.z < 5f);

        At("click", new Vector3(-2f, 0f, -3f));
        AbstractSpot walk = humanoid.GetCurrentSpot();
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
            Portal portal = place.GetComponentInChildren<Portal>();
            portal.centerOffset = new Vector3(0f, 0f, -6f);
            portal.enterOffset = new Vector3(0f, 0f, 6f);
            lever = Lever(place, new Vector3(3f, 0f, 2f));
            Portal.PortailActionAuto action = new Portal.PortailActionAuto();
            action.actionAuto = lever;
            action.actionConditions = new AbstractInteractiveState.OperatedOperation[0];
            portal.actionsAuto = new[] { action };
        });
        HumanoidMove humanoid = game.GetPlayerController().GetHumanoid();
        PortalSpot spot = Assert.IsType<PortalSpot>(humanoid.GetCurrentSpot());
        Assert.Equal(SpotType.TRANSITION, spot.GetSpotType(humanoid));
        At("click", new Vector3(-3f, 0f, -6f));
        Assert.Same(spot, humanoid.GetCurrentSpot());

        GameHost.Frames(240);
        Assert.Equal(SpotState.SUCCESS, spot.GetSpotState());
        Assert.Same(lever, Assert.IsType<InteractionSpot>(humanoid.GetCurrentSpot()).GetInteractive());
    }
}
