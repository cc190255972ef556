using UnityEngine;

// The player stops and shows its new tatoo, until the action and the tatoo animation end
public class TatooSpot : AbstractSpot
{
    private SpotState spotState;
    private Vector3 targetPosition;

    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public void ForceLook(HumanoidMove humanoid)
    {
    }

    public void Init(HumanoidMove humanoid)
    {
        targetPosition = humanoid.GetAgentPosition();
        humanoid.Stop(false, false, false);
        humanoid.StartAction(HumanoidActionType.NEW_TATOO, null, true);
        GameController.GetInstance().GetPlayerController().tatoo.StartTatooAnimation();
        spotState = SpotState.IN_PROGRESS;
    }

    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        if (spotState == SpotState.IN_PROGRESS && !humanoid.IsOnAction() && !GameController.GetInstance().GetPlayerController().tatoo.IsOnAnimation())
        {
            spotState = SpotState.SUCCESS;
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
