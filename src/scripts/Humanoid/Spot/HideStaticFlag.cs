/*
 * Defines a fixed cover point. PreComputeInfo places it at offset along the transform's own axes
 * and takes its normal from hideNormal. ComputeHideInfo only refreshes the distance, unless
 * alwaysRefresh makes it recompute the point on each call. CreateWalkSpot copies the configured
 * down and angle settings into the walk spot, and this flag never auto hides.
 */
using UnityEngine;

public class HideStaticFlag : AsbtractHideFlag
{
	public enum HideStaticFlagWay
	{
		LEFT,
		RIGHT,
		FORWARD,
		BACKWARD
	}

	public HideStaticFlagWay hideNormal;

	public bool down;

	public bool onAngle;

	public HideStaticFlagWay angleDirection;

	public Vector3 offset;

	/// <summary>
	/// When set, the point and normal follow the transform on every ComputeHideInfo call instead of
	/// keeping their last precomputed values.
	/// </summary>
	public bool alwaysRefresh;

	public override void PreComputeInfo()
	{
		hidePosition = base.transform.position + base.transform.right * offset.x + base.transform.up * offset.y + base.transform.forward * offset.z;
		// For this flag the angle position is the same as the hide position.
		hideAnglePosition = hidePosition;
		switch (hideNormal)
		{
		case HideStaticFlagWay.RIGHT:
			hitHideNormal = base.transform.right;
			break;
		case HideStaticFlagWay.LEFT:
			hitHideNormal = -base.transform.right;
			break;
		case HideStaticFlagWay.FORWARD:
			hitHideNormal = base.transform.forward;
			break;
		// BACKWARD, the default case, uses the back direction. angleDirection is mapped the same
		// way below.
		default:
			hitHideNormal = -base.transform.forward;
			break;
		}
	}

	public override void ComputeHideInfo(Vector3 playerPosition, Vector3 playerDirection)
	{
		if (alwaysRefresh)
		{
			PreComputeInfo();
		}
		ComputeDist(playerPosition);
	}

	public override WalkSpot CreateWalkSpot(RaycastHit targetRay, HumanoidMove humanoid)
	{
		WalkSpot walkSpot = new WalkSpot(targetRay.point, targetRay, humanoid, true);
		WalkSpot.WalkSpotDefinition walkSpotParameters = walkSpot.GetWalkSpotParameters();
		// The walk target is replaced by the precomputed point, wherever the ray hit.
		walkSpotParameters.targetPosition = hideAnglePosition;
		walkSpotParameters.down = down;
		walkSpotParameters.onAngle = onAngle;
		// The spot counts as cover when it is down, on an angle, or both. The cursor is shown in
		// every case.
		walkSpot.SetCover(down || onAngle);
		if (onAngle)
		{
			switch (angleDirection)
			{
			case HideStaticFlagWay.RIGHT:
				walkSpotParameters.angleDirection = base.transform.right;
				break;
			case HideStaticFlagWay.LEFT:
				walkSpotParameters.angleDirection = -base.transform.right;
				break;
			case HideStaticFlagWay.FORWARD:
				walkSpotParameters.angleDirection = base.transform.forward;
				break;
			default:
				walkSpotParameters.angleDirection = -base.transform.forward;
				break;
			}
		}
		GameController.GetInstance().targetCursor.Show(walkSpotParameters);
		return walkSpot;
	}

	public override bool IsStatic()
	{
		return true;
	}

	public override bool AutoHide(HumanoidMove humanoid, WalkSpot.WalkSpotDefinition newSpotInfos, Vector2 direction, float force)
	{
		return false;
	}
}
