using UnityEngine;

// Go through a portal: leaving the place (launched) until the cutoff switches the place, or coming out of it into the place
public class PortalSpot : AbstractSpot, CutoffDefinition
{
    private Portal portal;
    private bool launched;
    private SpotState spotState;

    public PortalSpot(Portal newPortal, bool newLaunched)
    {
        portal = newPortal;
        launched = newLaunched;
    }

    // On black screen: the humanoid comes out of the portal in its place
    public static void ComeOut(HumanoidMove humanoid, Portal targetPortal)
    {
        GameController gameController = GameController.GetInstance();
        targetPortal.ForcePortalActionInteractiveState();
        gameController.GetPlaceController().ResumePlace(targetPortal.GetPlace(), targetPortal, true, true, true, targetPortal.GetZoneCamera());
        humanoid.ChangeSpot(new PortalSpot(targetPortal, false), false);
        gameController.GetCameraController().LookToCameraDefinition(targetPortal.GetZoneCamera(), true);
    }

    public Vector3 GetTargetPosition()
    {
        return launched ? portal.GetExit(false) : portal.GetEnter();
    }

    public void ForceLook(HumanoidMove humanoid)
    {
    }

    public void Init(HumanoidMove humanoid)
    {
        if (!launched)
        {
            humanoid.ChangePosition(portal.GetExit(true), portal.GetRespawnDirection(), false);
        }
        humanoid.MoveTo(GetTargetPosition(), false, !launched && portal.NeedStartDown(humanoid));
        spotState = SpotState.IN_PROGRESS;
    }

    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        if (spotState == SpotState.IN_PROGRESS && humanoid.IsMoving() && humanoid.IsAtDestination())
        {
            humanoid.Stop(false, humanoid.IsDown(), false);
            if (!launched)
            {
                spotState = SpotState.SUCCESS;
                portal.TryLaunchActionAuto(humanoid, false);
            }
        }
    }

    public void PhysicLoop(HumanoidMove humanoid)
    {
    }

    public void Quit(HumanoidMove humanoid)
    {
    }

    public SpotType GetSpotType(HumanoidMove humanoid)
    {
        return IsFinish() ? SpotType.WALK : SpotType.TRANSITION;
    }

    public float GetTransitionDelay()
    {
        return portal.uiTransitionDelay;
    }

    public bool SwitchCamera()
    {
        ComeOut(GameController.GetInstance().GetPlayerController().GetHumanoid(), portal.GetLinkedPortalLoader().SearchPortal());
        return true;
    }

    public PlaceId GetTargetPlaceId()
    {
        PortalLoader linkedPortalLoader = portal.GetLinkedPortalLoader();
        return new PlaceId(linkedPortalLoader.level, linkedPortalLoader.placeId);
    }

    public void OnCutoffEnd()
    {
        if (launched && portal.endDemo)
        {
            GameController.GetInstance().GetUIController().loadUI.Launch(true, true);
        }
    }

    public float GetDestinationDistanceMax(float defaultDistanceMax)
    {
        return defaultDistanceMax;
    }

    public bool ForceWalk()
    {
        return false;
    }

    public bool ForceRun()
    {
        return false;
    }

    public bool ForceTargetPosition()
    {
        return false;
    }

    public SpotState GetSpotState()
    {
        return spotState;
    }

    public bool AutoRotateHumanoid(HumanoidMove humanoid)
    {
        return true;
    }

    public bool IsFinish()
    {
        return spotState != SpotState.IN_PROGRESS;
    }

    public void ForceFinish(HumanoidMove humanoid)
    {
        spotState = SpotState.SUCCESS;
    }

    public bool IsPlayerOnAction()
    {
        return false;
    }

    public bool TryResetSpot(AbstractSpot newSpot)
    {
        return false;
    }

    public bool IsSameSpot(AbstractSpot newSpot)
    {
        return false;
    }

    public void OnZoomCut(HumanoidMove humanoid)
    {
    }

    public void OnUnZoomCut(HumanoidMove humanoid)
    {
    }

    public void OnUnZoomEnd(HumanoidMove humanoid)
    {
    }

    public bool GoToDown()
    {
        return false;
    }

    public bool IsCover()
    {
        return false;
    }

    public bool CanBeEscaped()
    {
        return false;
    }

    public InteractiveCursorType GetAimCursor()
    {
        return InteractiveCursorType.MOVE;
    }

    public HumanoidAnimatorType GetAnimatorType()
    {
        return HumanoidAnimatorType.DEFAULT;
    }

    public Vector3 GetHumanoidDirection(HumanoidMove humanoid)
    {
        return humanoid.GetVelocity();
    }

    public void ForceFinishMove()
    {
    }

    public bool CanChangeZoneCamera()
    {
        return true;
    }

    public bool CanBeEchapOnPC()
    {
        return false;
    }

    public bool CanSwitchToStickMove(HumanoidMove humanoid)
    {
        return IsFinish();
    }

    public bool IsFinishForTest()
    {
        return IsFinish();
    }

    public AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        return null;
    }

    public AbstractPadInteractive[] GetRadarInteractives()
    {
        return IsFinish() ? InGameInteractiveBrowser.GetDefaultRadarInteractives() : new AbstractPadInteractive[0];
    }

    public AbstractPadUI GetUIBrowser()
    {
        return null;
    }
}
