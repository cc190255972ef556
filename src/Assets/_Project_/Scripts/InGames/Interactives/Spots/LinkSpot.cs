/*
 * Moves a humanoid across the off-mesh link its NavMeshAgent is currently on, using link ends
 * copied at construction. Init decides whether the humanoid must reach the link's start first and
 * turns it. Each time positioning has settled, Loop either snaps to the start and faces the end,
 * or snaps to the end, clears the down posture, stops and reports SUCCESS. The spot reports
 * TRANSITION while in progress; every other query returns a fixed answer: forced walking, stealth
 * animator, no escape, no cover and no interaction.
 */
using UnityEngine;
using UnityEngine.AI;

public class LinkSpot : AbstractSpot
{
    private SpotState spotState;
    private Vector3 startPos;
    private Vector3 endPos;
    /// <summary>
    /// True while the humanoid still has to reach startPos before crossing; it decides which end
    /// GetTargetPosition returns.
    /// </summary>
    private bool goToStart;

    /// <summary>
    /// Copies the ends of the agent's current off-mesh link as Vector3 values, so later link
    /// changes do not affect this spot.
    /// </summary>
    public LinkSpot(NavMeshAgent agent)
    {
        startPos = agent.currentOffMeshLinkData.startPos;
        endPos = agent.currentOffMeshLinkData.endPos;
    }

    public InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.MOVE;
    }

    public Vector3 GetTargetPosition()
    {
        if (goToStart == true)
        {
            return startPos;
        }
        return endPos;
    }

    public void ForceLook(HumanoidMove humanoid)
    {
    }

    public void Init(HumanoidMove humanoid)
    {
        Vector3 offset = startPos - humanoid.transform.position;
        Vector3 dir = endPos - startPos;

        // Compares the link direction with the offset from the humanoid to the start. Under 45
        // degrees the humanoid stands roughly behind the start, in line with the link, so it heads
        // for the end. At 45 or more, such as standing beside the start at 90 degrees, it goes to
        // the start first.
        goToStart = (Utils.Angle2D(dir, offset) >= 45.0f);

        // Targets the end chosen above in the down posture; the following Stop keeps that posture.
        humanoid.MoveTo(GetTargetPosition(), false, true);
        humanoid.Stop(false, true, false);
        if (goToStart == true)
        {
            humanoid.LookToward(offset);
        }
        else
        {
            humanoid.LookToward(dir);
        }
        spotState = SpotState.IN_PROGRESS;
    }

    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        // Acts only while in progress and once any pending position or rotation update has
        // finished, so each phase waits for the previous turn to complete.
        if (spotState == SpotState.IN_PROGRESS && humanoid.NeedUpdatePositionRotation() == false)
        {
            if (goToStart == true)
            {
                goToStart = false;
                // Snaps onto the start while keeping the current horizontal facing, then turns
                // toward the end; the next settled Loop finishes the crossing.
                humanoid.ChangePosition(startPos, new Vector2(humanoid.transform.forward.x, humanoid.transform.forward.z), false);
                humanoid.LookToward(endPos - startPos);
            }
            else
            {
                spotState = SpotState.SUCCESS;
                // Leaving the link clears the down posture before the final snap and stop.
                humanoid.SetDown(false);
                humanoid.ChangePosition(endPos, new Vector2(humanoid.transform.forward.x, humanoid.transform.forward.z), false);
                humanoid.Stop(false, false, true, false);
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
        // TRANSITION for the whole crossing, WALK once it has ended.
        if (spotState == SpotState.IN_PROGRESS)
        {
            return SpotType.TRANSITION;
        }
        return SpotType.WALK;
    }

    public float GetDestinationDistanceMax(float defaultDistanceMax)
    {
        return defaultDistanceMax;
    }

    public bool ForceWalk()
    {
        return true;
    }

    public bool ForceRun()
    {
        return false;
    }

    public bool ForceTargetPosition()
    {
        return true;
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

    public bool IsFinish()
    {
        return (spotState != SpotState.IN_PROGRESS);
    }

    public bool CanSwitchToStickMove(HumanoidMove humanoid)
    {
        return IsFinish();
    }

    public void ForceFinish(HumanoidMove humanoid)
    {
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
        return true;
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
        return HumanoidAnimatorType.STEALTH;
    }

    public AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        return null;
    }

    public Vector3 GetHumanoidDirection(HumanoidMove humanoid)
    {
        return humanoid.GetVelocity();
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
        return InGameInteractiveBrowser.GetDefaultRadarInteractives();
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
