/*
 * Base for spots driven by spotState: subclasses set IN_PROGRESS in Init and later move it to
 * another value, and IsFinish, GetSpotType, CanSwitchToStickMove and the test hook all follow that
 * one field. Every other answer is a fixed default: no forced walk, run or target, no browser, no
 * cover, no escape, automatic humanoid rotation and a direction that follows velocity.
 */
using UnityEngine;

// A spot that runs until its state leaves IN_PROGRESS, with the answers of a spot that neither covers nor browses
public abstract class AbstractStateSpot : AbstractSpot
{
    protected SpotState spotState;
    /// <summary>
    /// Returned by GetTargetPosition; subclasses that do not override it fill this in Init.
    /// </summary>
    protected Vector3 targetPosition;

    public abstract void Init(HumanoidMove humanoid);

    public virtual Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    public void ForceLook(HumanoidMove humanoid)
    {
    }

    public virtual void Loop(HumanoidMove humanoid, bool onCinematic)
    {
    }

    public void PhysicLoop(HumanoidMove humanoid)
    {
    }

    public void Quit(HumanoidMove humanoid)
    {
    }

    /// <summary>
    /// TRANSITION while the state is IN_PROGRESS, WALK from then on.
    /// </summary>
    public virtual SpotType GetSpotType(HumanoidMove humanoid)
    {
        // Any state other than IN_PROGRESS counts as finished, not only SUCCESS.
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

    public virtual bool ForceRun()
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

    /// <summary>
    /// Sets SUCCESS, so IsFinish turns true right away.
    /// </summary>
    public virtual void ForceFinish(HumanoidMove humanoid)
    {
        spotState = SpotState.SUCCESS;
    }

    public virtual bool IsPlayerOnAction()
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

    /// <summary>
    /// The humanoid faces the way it is moving.
    /// </summary>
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

    /// <summary>
    /// Stick movement is allowed only once the spot is finished.
    /// </summary>
    public virtual bool CanSwitchToStickMove(HumanoidMove humanoid)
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

    public virtual AbstractPadInteractive[] GetRadarInteractives()
    {
        // A new empty array on each call: no radar targets by default.
        return new AbstractPadInteractive[0];
    }

    public AbstractPadUI GetUIBrowser()
    {
        return null;
    }
}
