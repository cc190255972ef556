/*
 * A scene marker that the radar shows with a move cursor at the marker's own position. It offers
 * no follow target, item receiver or new spot. CanBeUsedByPlayer decides whether it appears, and
 * most other members return fixed values.
 */
using UnityEngine;

public class RadarFlag : MonoBehaviour, AbstractPadInteractive, OverableInteractive {
	public float stealthDistMax;
	public AbstractInteractiveState.OperatedOperation[] useConditions;

	/// <summary>
	/// When stealthDistMax is 0 or less, the distance checks are skipped. Example: with
	/// stealthDistMax 3 and the player 2 units away by Utils.Distance2D, the flag is unusable.
	/// </summary>
	public bool CanBeUsedByPlayer() {
		if(stealthDistMax > 0f) {
			GameController gameController = GameController.GetInstance();
			Vector3 playerPosition = gameController.GetPlayerController().GetHumanoid().transform.position;
			if(Utils.Distance2D(this.transform.position, playerPosition) < stealthDistMax) {
				return false;
			}
			// The target cursor only counts while its GameObject is active.
			if(gameController.targetCursor.gameObject.activeSelf && Utils.Distance2D(this.transform.position, gameController.targetCursor.transform.position) < stealthDistMax) {
				return false;
			}
		}
		// A null or empty array passes. Otherwise every condition must be valid, and the first
		// invalid one returns false.
		if(useConditions != null) {
			foreach(AbstractInteractiveState.OperatedOperation condition in useConditions) {
				if(!condition.IsValid()) {
					return false;
				}
			}
		}
		return true;
	}

	public bool DisplayCursor() {
		return false;
	}

	public Vector3 GetCursorScreenPosition(Camera camera) {
		return camera.WorldToScreenPoint(this.GetCursorWorldPosition());
	}
   
	public InteractiveCursorType GetCursorType() {
		return InteractiveCursorType.MOVE;
	}

	public Vector3 GetCursorWorldPosition() {
		return this.transform.position;
	}

	public PNJ GetFollowable() {
		return null;
	}
    
	public int GetInstanceId() {
		return this.GetInstanceID();
	}

	public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover) {
		priority = 0;
		return -1f;
	}

	public ItemReceiver GetItemReceiver() {
		return null;
	}

	public Transform GetLookTransform() {
		return this.transform;
	}
  
	public AbstractSpot GetNewSpot(HumanoidMove humanoid) {
		return null;
	}
	public bool InRadar() {
		return true;
	}

	public bool IsActivate() {
		return false;
	}

	public void OnOver() {}
    
	public OverableUI TryEnterUI(bool onSelect) {
		return null;
	}

	public bool SkipSeenTest() {
		return false;
	}

	/// <summary>
	/// Always false, so in RadarUI a RadarFlag is displayed only when nearTest is false.
	/// </summary>
	public bool IsNear(Vector3 playerPosition, Vector3 playerDirection) {
		return false;
	}

	/// <summary>
	/// Always true, so RadarItemUI always shows its found marker for a flag.
	/// </summary>
	public bool IsRadarNew() {
		return true;
	}
}
