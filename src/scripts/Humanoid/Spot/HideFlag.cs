/*
 * Computes a cover point on one face of a box collider for a nearby player. PreComputeInfo caches
 * the collider's world center, which every face computation reads, so it must run before
 * ComputeHideInfo. ComputeHideInfo picks a face from zHide first and xHide second and puts the
 * hide position at the middle of that face. It then slides that position toward the player within
 * the face's half-width and picks an angle position at the face end the player is heading toward.
 * CreateWalkSpot turns the result into a cover walk spot marked down, and AutoHide decides whether
 * to hide automatically onto an angle.
 */
using UnityEngine;

public class HideFlag : AsbtractHideFlag
{
	public enum HideFlagWay
	{
		ON,
		BACK,
		OFF
	}

	public HideFlagWay xHide;

	public bool yHide;

	public HideFlagWay zHide;

	private Vector3 centerPosition;

	public override void PreComputeInfo()
	{
		// Scales the collider's local center by scale along each transform axis and adds the
		// result to the transform position.
		centerPosition = boxCollider.transform.position + boxCollider.transform.right * boxCollider.center.x * scale.x + boxCollider.transform.up * boxCollider.center.y * scale.y + boxCollider.transform.forward * boxCollider.center.z * scale.z;
	}

	public override void ComputeHideInfo(Vector3 playerPosition, Vector3 playerDirection)
	{
		// These defaults, with no normal and an infinite distance, are what remain when the
		// collider is missing or both zHide and xHide are OFF.
		hidePosition = base.transform.position;
		hideAnglePosition = hidePosition;
		hitHideNormal = Vector3.zero;
		dist = float.MaxValue;
		if (!(boxCollider != null))
		{
			return;
		}
		// zHide takes priority: ON uses the forward face and BACK the back face. Only OFF falls
		// through to xHide, where ON uses the right face and BACK the left.
		switch (zHide)
		{
		case HideFlagWay.ON:
			ComputeForwardHideInfo(playerPosition, playerDirection);
			return;
		case HideFlagWay.BACK:
			ComputeBackHideInfo(playerPosition, playerDirection);
			return;
		}
		switch (xHide)
		{
		case HideFlagWay.ON:
			ComputeRightHideInfo(playerPosition, playerDirection);
			return;
		case HideFlagWay.BACK:
			break;
		default:
			return;
		}
		ComputeLeftHideInfo(playerPosition, playerDirection);
	}

	private void ComputeForwardHideInfo(Vector3 playerPosition, Vector3 playerDirection)
	{
		// Half the face width minus a 0.01 margin. Example: size.x 2 and scale.x 1.5 give 1.49.
		float offsetMax = boxCollider.size.x * scale.x * 0.5f - 0.01f;
		hitHideNormal = base.transform.forward;
		// The middle of the face: the center pushed out along the normal by half the scaled depth.
		hidePosition = centerPosition + hitHideNormal * boxCollider.size.z * scale.z * 0.5f;
		ClampWithPlayerPosition(playerPosition, playerDirection, offsetMax);
		ComputeDist(playerPosition);
	}

	private void ComputeBackHideInfo(Vector3 playerPosition, Vector3 playerDirection)
	{
		float offsetMax = boxCollider.size.x * scale.x * 0.5f - 0.01f;
		hitHideNormal = -base.transform.forward;
		hidePosition = centerPosition + hitHideNormal * boxCollider.size.z * scale.z * 0.5f;
		ClampWithPlayerPosition(playerPosition, playerDirection, offsetMax);
		ComputeDist(playerPosition);
	}

	private void ComputeRightHideInfo(Vector3 playerPosition, Vector3 playerDirection)
	{
		float offsetMax = boxCollider.size.z * scale.z * 0.5f - 0.01f;
		hitHideNormal = base.transform.right;
		hidePosition = centerPosition + hitHideNormal * boxCollider.size.x * scale.x * 0.5f;
		ClampWithPlayerPosition(playerPosition, playerDirection, offsetMax);
		ComputeDist(playerPosition);
	}

	private void ComputeLeftHideInfo(Vector3 playerPosition, Vector3 playerDirection)
	{
		float offsetMax = boxCollider.size.z * scale.z * 0.5f - 0.01f;
		hitHideNormal = -base.transform.right;
		hidePosition = centerPosition + hitHideNormal * boxCollider.size.x * scale.x * 0.5f;
		ClampWithPlayerPosition(playerPosition, playerDirection, offsetMax);
		ComputeDist(playerPosition);
	}

	private void ClampWithPlayerPosition(Vector3 playerPosition, Vector3 playerDirection, float offsetMax)
	{
		// A normal with a z part above 0.1 means the face runs along world x, so x is clamped.
		// Otherwise z is clamped.
		if (Mathf.Abs(hitHideNormal.z) > 0.1f)
		{
			// Example: face middle at x 3, offsetMax 1.49 and player x 5 give a clamped x of 4.49.
			Vector3 clampedPosition = new Vector3(Mathf.Clamp(playerPosition.x, hidePosition.x - offsetMax, hidePosition.x + offsetMax), hidePosition.y, hidePosition.z);
			// When there is little movement along the face, the angle position is the clamped
			// point. Otherwise it is the face end in the direction of movement, x 1.51 in the
			// example above for a negative direction.
			if (Mathf.Abs(playerDirection.x) < 0.1f)
			{
				hideAnglePosition = clampedPosition;
			}
			else if (playerDirection.x < 0f)
			{
				hideAnglePosition = new Vector3(hidePosition.x - offsetMax, hidePosition.y, hidePosition.z);
			}
			else
			{
				hideAnglePosition = new Vector3(hidePosition.x + offsetMax, hidePosition.y, hidePosition.z);
			}
			hidePosition = clampedPosition;
		}
		else
		{
			Vector3 clampedPosition = new Vector3(hidePosition.x, hidePosition.y, Mathf.Clamp(playerPosition.z, hidePosition.z - offsetMax, hidePosition.z + offsetMax));
			if (Mathf.Abs(playerDirection.z) < 0.1f)
			{
				hideAnglePosition = clampedPosition;
			}
			else if (playerDirection.z < 0f)
			{
				hideAnglePosition = new Vector3(hidePosition.x, hidePosition.y, hidePosition.z - offsetMax);
			}
			else
			{
				hideAnglePosition = new Vector3(hidePosition.x, hidePosition.y, hidePosition.z + offsetMax);
			}
			hidePosition = clampedPosition;
		}
	}

	public override WalkSpot CreateWalkSpot(RaycastHit targetRay, HumanoidMove humanoid)
	{
		WalkSpot walkSpot = new WalkSpot(targetRay.point, targetRay, humanoid, true);
		WalkSpot.WalkSpotDefinition walkSpotParameters = walkSpot.GetWalkSpotParameters();
		// Only a spot that is neither on an angle nor down becomes cover, with this face's normal.
		// The target cursor is shown only in that case.
		if (!walkSpotParameters.onAngle && !walkSpotParameters.down)
		{
			walkSpotParameters.down = true;
			walkSpotParameters.hideNormal = hitHideNormal;
			walkSpot.SetCover(true);
			GameController.GetInstance().targetCursor.Show(walkSpotParameters);
		}
		return walkSpot;
	}

	public override bool IsStatic()
	{
		return false;
	}

	public override bool AutoHide(HumanoidMove humanoid, WalkSpot.WalkSpotDefinition newSpotInfos, Vector2 direction, float force)
	{
		// Auto hide needs the humanoid off any angle and the new spot on an angle within 0.4 in
		// 2D. It also needs either no force with the humanoid facing within 90 degrees of the
		// input, or the angle direction within 90 degrees of the input.
		if (!humanoid.IsOnAngle() && newSpotInfos.onAngle && Utils.Distance2D(humanoid.transform.position, newSpotInfos.targetPosition) < 0.4f && ((force == 0f && Utils.Angle2D(humanoid.transform.forward, direction) <= 90f) || Utils.Angle2D(newSpotInfos.angleDirection, direction) <= 90f))
		{
			// It then hides only if the humanoid stands on the normal's side of the angle
			// position.
			return Utils.Angle2D(newSpotInfos.hideNormal, humanoid.transform.position - GetHideAnglePosition()) <= 90f;
		}
		return false;
	}
}
