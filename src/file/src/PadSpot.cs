using UnityEngine;

// Move the player with the pad stick: the spot lasts while the stick is pushed
public class PadSpot : AbstractSpot
{
    private const float RUN_FORCE = 0.9f;

    private SpotState spotState;
    private Vector3 targetPosition;
    private float force;

    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public void ForceLook(HumanoidMove humanoid)
    {
    }

    public void Init(HumanoidMove humanoid)
    {
        spotState = SpotState.IN_PROGRESS;
        targetPosition = humanoid.GetAgentPosition();
    }

    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        if (spotState == SpotState.IN_PROGRESS)
        {
            InputsController inputsController = GameController.GetInstance().GetInputsController();
            force = inputsController.GetStickForce();
            if (force > 0 && !onCinematic)
            {
                Vector3 direction = Utils.To3D(inputsController.GetStickDirection());
                humanoid.UpdateVelocity(direction * humanoid.GetMaxSpeed(), direction, humanoid.rotationSpeed);
                targetPosition = humanoid.GetAgentPosition() + direction;
            }
            else
            {
                ForceFinish(humanoid);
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
        return SpotType.WALK;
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
        return force >= RUN_FORCE;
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
        humanoid.Stop(false, false, false);
        targetPosition = humanoid.GetAgentPosition();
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
        return true;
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
        return InGameInteractiveBrowser.GetDefaultRadarInteractives();
    }

    public AbstractPadUI GetUIBrowser()
    {
        return null;
    }
}
