/*
 * Makes a humanoid follow a PNJ leader. With searchPosition set, Init walks it to a point behind
 * the leader, and PhysicLoop steers it until it comes close enough and then flags the leader as
 * used. Without searchPosition, Init snaps it straight to the leader's initial follow position.
 * Each physics step recomputes a target near the leader's follow position and restarts or stops
 * movement as the leader's head moves or halts. When the follower strays beyond teleportDist, the
 * step resets it through Init. Quit marks the spot finished, and GetSpotState and IsFinish report
 * that.
 */
using UnityEngine;

public class FollowSpot : AbstractSpot
{
	private PNJ leader;

	private bool isFinish;

	private Vector3 target;

	/// <summary>
	/// True while the follower is still getting into place. Nothing in this class sets it back to
	/// true once it is cleared.
	/// </summary>
	private bool searchPosition;

	private float leaderOffsetY;

	/// <summary>
	/// Distance from the leader at which the follower is reset through Init. A negative value turns
	/// the reset off.
	/// </summary>
	private float teleportDist;

	public FollowSpot(PNJ newLeader, bool newSearchPosition, float newLeaderOffsetY, float newTeleportDist)
		: base()
	{
		leader = newLeader;
		searchPosition = newSearchPosition;
		leaderOffsetY = newLeaderOffsetY;
		teleportDist = newTeleportDist;
	}

	public Vector3 GetTargetPosition()
	{
		return target;
	}

	public void ForceLook(HumanoidMove humanoid)
	{
	}

	public void Init(HumanoidMove humanoid)
	{
		Transform transform = leader.GetLeaderHumanoid().transform;
		Vector3 direction;
		if (searchPosition)
		{
			direction = transform.forward;
			// Example: a leader at the origin facing +z with a follower distance of 2 gives a
			// target of (0,0,-2).
			target = transform.position - direction * leader.GetFollowerDistance();
		}
		else
		{
			direction = leader.GetInitialFollowDirection();
			target = leader.GetInitialFollowPosition(leaderOffsetY);
		}
		humanoid.MoveTo(target, false, false);
		// Without a search, the humanoid is placed on the target at once, facing the initial
		// direction flattened onto the ground plane, instead of walking there.
		if (!searchPosition)
		{
			humanoid.ChangePosition(target, new Vector2(direction.x, direction.z).normalized, true);
		}
		humanoid.Follow(target, leader.GetLeaderHumanoid(), !searchPosition);
		isFinish = false;
	}

	public void Loop(HumanoidMove humanoid, bool onCinematic)
	{
	}

	public void PhysicLoop(HumanoidMove humanoid)
	{
		if (isFinish)
		{
			return;
		}
		// Teleport check. Clearing searchPosition first makes the following Init snap to the
		// initial follow position instead of walking.
		if (teleportDist >= 0f && Vector3.Distance(humanoid.transform.position, leader.GetHumanoid().transform.position) >= teleportDist)
		{
			if (searchPosition)
			{
				searchPosition = false;
				leader.FlagHasBeenUsed();
			}
			Init(humanoid);
			return;
		}
		Vector3 followPosition = leader.GetFollowPosition(leaderOffsetY);
		// The target sits on the follower's side of the follow position, pulled slightly behind
		// the leader. Example: follow position at the origin, humanoid at (0,0,-5), leader facing
		// +z and follower distance 2. Then (0,0,-0.8) minus (0,0,0.2) is (0,0,-1), and times 2 the
		// target is (0,0,-2).
		target = followPosition + (((humanoid.transform.position - followPosition).normalized * 0.8f) - leader.GetHumanoid().transform.forward * 0.2f) * leader.GetFollowerDistance();
		if (searchPosition)
		{
			// The arrival tolerance is 0.8 while the leader's head moves and 0.1 while it is
			// still.
			if (leader.HeadIsMoving())
			{
				if (Vector3.Distance(target, humanoid.transform.position) < 0.8f)
				{
					searchPosition = false;
					leader.FlagHasBeenUsed();
				}
			}
			else if (Vector3.Distance(target, humanoid.transform.position) < 0.1f)
			{
				searchPosition = false;
				leader.FlagHasBeenUsed();
			}
		}
		if (leader.HeadIsMoving())
		{
			if (!humanoid.IsMoving())
			{
				humanoid.MoveTo(target, false, false);
			}
			if (searchPosition)
			{
				// If Follow returns a destination more than 0.1 from the target during the search,
				// the follower is handed to a plain WalkSpot heading to that destination.
				Vector3 destination = humanoid.Follow(target, leader.GetLeaderHumanoid(), !searchPosition);
				if (searchPosition && Vector3.Distance(target, destination) > 0.1f)
				{
					humanoid.ChangeSpot(new WalkSpot(destination, humanoid, false, false), false);
				}
			}
			else
			{
				// Once the follower is in position, the place receives the target and leader
				// through AddSpotToUpdate instead of a direct Follow call.
				Place currentPlace = GameController.GetInstance().GetPlaceController().GetCurrentPlace();
				currentPlace.AddSpotToUpdate(humanoid, target, leader);
			}
		}
		else if (humanoid.IsMoving() && !searchPosition)
		{
			// With the leader still and the follower in place, the follower stops and faces the
			// same way as the leader.
			humanoid.Stop(false, false, false);
			humanoid.LookToward(leader.GetHumanoid().transform.forward);
		}
	}

	public void Quit(HumanoidMove humanoid)
	{
		humanoid.ResetSpeeds();
		humanoid.RefreshDoorLayer();
		// isFinish is set only here, after the speeds and door layer are reset.
		isFinish = true;
	}

	public SpotType GetSpotType(HumanoidMove humanoid)
	{
		return SpotType.FOLLOW;
	}

	public float GetDestinationDistanceMax(float defaultDistanceMax)
	{
		return 0f;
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
		if (isFinish)
		{
			return SpotState.SUCCESS;
		}
		return SpotState.IN_PROGRESS;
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
		return isFinish;
	}

	public bool CanSwitchToStickMove(HumanoidMove humanoid)
	{
		return IsFinish();
	}

	public void ForceFinish(HumanoidMove humanoid)
	{
		// Does not set isFinish itself. It resets speeds and replaces this spot with a WalkSpot at
		// the humanoid's current position.
		humanoid.ResetSpeeds();
		humanoid.ChangeSpot(new WalkSpot(humanoid.transform.position, humanoid, false, false), false);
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
		// Checks the player controller's humanoid, not the follower.
		return GameController.GetInstance().GetPlayerController().GetHumanoid().IsOnAllowedDoorLayer();
	}

	public bool IsFollowing(PNJ otherFollowable)
	{
		// Two followers match when their leaders' queues end in the same humanoid, compared by
		// instance id.
		return leader.GetEndQueue().GetHumanoid().GetInstanceID() == otherFollowable.GetEndQueue().GetHumanoid().GetInstanceID();
	}

	public InteractiveCursorType GetAimCursor()
	{
		return InteractiveCursorType.MOVE;
	}

	public HumanoidAnimatorType GetAnimatorType()
	{
		HumanoidAnimatorType animatorType = leader.GetAnimatorType();
		// Only a follower in position copies a PREY or PATROL animator from its leader. Every
		// other case uses DEFAULT.
		if (!searchPosition)
		{
			switch (animatorType)
			{
			case HumanoidAnimatorType.PREY:
			case HumanoidAnimatorType.PATROL:
				return leader.GetAnimatorType();
			}
		}
		return HumanoidAnimatorType.DEFAULT;
	}

	public PNJ GetLeader()
	{
		return leader;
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

	public bool IsInPosition()
	{
		return !searchPosition;
	}

	public bool IsFinishForTest()
	{
		return !searchPosition;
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
		// While the follower is still searching, the leader is exposed as the target interactive.
		if (searchPosition)
		{
			return leader;
		}
		return null;
	}

	public AbstractPadUI GetUIBrowser()
	{
		return null;
	}

	public bool CanBeEchapOnPC()
	{
		// Escape on PC needs an allowed door layer, a reached position and an unfinished spot.
		if (CanBeEscaped() && !searchPosition)
		{
			return !IsFinish();
		}
		return false;
	}
}
