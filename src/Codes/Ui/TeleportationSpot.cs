using UnityEngine;

// Travel from a terminal to the portal of another terminal, through a teleport cutoff
public class TeleportationSpot : AbstractSpot, CutoffDefinition
{
    private Vector3 targetPosition;
    private PortalLoader targetPortalLoader;
    private TerminalInteractive terminalInteractive;
    private SpotState spotState;

    public TeleportationSpot(Vector3 newTargetPosition, PortalLoader newTargetPortalLoader, TerminalInteractive newTerminalInteractive)
    {
        targetPosition = newTargetPosition;
        targetPortalLoader = newTargetPortalLoader;
        terminalInteractive = newTerminalInteractive;
    }

    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public void ForceLook(HumanoidMove humanoid)
    {
    }

    public void Init(HumanoidMove humanoid)
    {
        humanoid.Stop(false, false, false);
        terminalInteractive.launchParticles.gameObject.SetActive(true);
        GameController.GetInstance().GetUIController().cutoffUI.LaunchBink(this, BlinkType.TELEPORT);
        spotState = SpotState.IN_PROGRESS;
    }

    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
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
        return 0f;
    }

    public bool SwitchCamera()
    {
        terminalInteractive.launchParticles.gameObject.SetActive(false);
        spotState = SpotState.SUCCESS;
        PortalSpot.ComeOut(GameController.GetInstance().GetPlayerController().GetHumanoid(), targetPortalLoader.SearchPortal());
        return true;
    }

    public PlaceId GetTargetPlaceId()
    {
        return new PlaceId(targetPortalLoader.level, targetPortalLoader.placeId);
    }

    public void OnCutoffEnd()
    {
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
        return !IsFinish();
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
        return new AbstractPadInteractive[0];
    }

    public AbstractPadUI GetUIBrowser()
    {
        return null;
    }
}
