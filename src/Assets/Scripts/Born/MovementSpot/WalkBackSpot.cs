/*
 * Moves a humanoid a set distance along a fixed direction while it keeps facing the opposite way,
 * so it walks backwards without nav mesh or collisions. Init works out the target point, turns the
 * humanoid and starts the walk-back. Loop then asks the humanoid each frame whether the walk-back
 * is still running and marks the spot SUCCESS when it stops. ForceFinish ends the walk at once.
 * Most of the other members return fixed answers, so this spot shows no cover, portal or target
 * interactive.
 */
using UnityEngine;

/// <summary>
/// Move a humanoid for a fixed distance in a fixed direction.
/// This spot doesn't use nav mesh and does not have collisions.
/// </summary>
public class WalkBackSpot : AbstractSpot
{
    /// <summary>
    /// Set to IN_PROGRESS by Init and left only for SUCCESS, either when the walk-back ends or
    /// through ForceFinish; this spot has no failure path.
    /// </summary>
    private SpotState spotState;
    /// <summary>
    /// Normalized in the constructor, so only distanceMin sets how far the humanoid goes: a
    /// direction of (0,0,2) becomes (0,0,1).
    /// </summary>
    private Vector3 walkBackDirection;
    private float distanceMin;
    private Vector3 targetPosition;

    public WalkBackSpot(Vector3 newWalkBackDirection, float newDistanceMin)
    {
        walkBackDirection = newWalkBackDirection.normalized;
        distanceMin = newDistanceMin;
        // Stays zero until Init works it out from the humanoid's position.
        targetPosition = Vector3.zero;
    }

    public InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.MOVE;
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
        // Example: humanoid at (5,0,5), direction (0,0,1) and distanceMin 3 give a target of
        // (5,0,8).
        targetPosition = humanoid.transform.position + walkBackDirection * distanceMin;
        // Facing the reverse of the travel direction is what makes the move a walk backwards;
        // GetHumanoidDirection reports the same facing.
        humanoid.LookToward(-walkBackDirection);
        humanoid.StartWalkBack(walkBackDirection, distanceMin);
        spotState = SpotState.IN_PROGRESS;
    }

    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        if (spotState == SpotState.IN_PROGRESS)
        {
            // UpdateWalkBack returning false is read as the end of the move, and the spot then
            // succeeds.
            if (!humanoid.UpdateWalkBack(walkBackDirection))
            {
                spotState = SpotState.SUCCESS;
            }
        }
    }

    public void PhysicLoop(HumanoidMove humanoid)
    {
    }

    public void UpdateDestination(HumanoidMove humanoid, Vector3 newDestination)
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

    public bool OpenKeys()
    {
        return false;
    }

    public bool AutoRotateHumanoid(HumanoidMove humanoid)
    {
        return true;
    }

    /// <summary>
    /// Any state other than IN_PROGRESS counts as finished, so stick control is allowed again only
    /// after success.
    /// </summary>
    public bool IsFinish()
    {
        return spotState != SpotState.IN_PROGRESS;
    }

    public bool CanSwitchToStickMove(HumanoidMove humanoid)
    {
        return IsFinish();
    }

    /// <summary>
    /// The state is set first, so IsFinish is already true even if the humanoid was standing still
    /// and no Stop call is made.
    /// </summary>
    public void ForceFinish(HumanoidMove humanoid)
    {
        spotState = SpotState.SUCCESS;
        if (humanoid.IsMoving())
        {
            humanoid.Stop(false, false, false);
        }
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

    public Vector3 GetNormalHide()
    {
        return Vector3.zero;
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

    public AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        return null;
    }

    public Vector3 GetHumanoidDirection(HumanoidMove humanoid)
    {
        return -walkBackDirection;
    }

    public void ForceFinishMove()
    {

    }

    public bool IsFinishForTest()
    {
        return IsFinish();
    }

    public AbstractPadInteractive[] GetRadarInteractives()
    {
        return InGameInteractiveBrowser.GetDefaultRadarInteractives(null);
    }

    public bool CanChangeZoneCamera()
    {
        return true;
    }

    public AbstractPadInteractive GetTargetInteractive()
    {
        return null;
    }

    public AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    public bool CanBeEchapOnPC()
    {
        return false;
    }
}
