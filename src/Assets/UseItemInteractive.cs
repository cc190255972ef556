/*
 * A one-time receiver: a matching, owned item plays an action, marks the object used and turns off
 * its colliders. Items arrive through OnItem. A matching item walks the player to a copy of the
 * spot carrying that item. Otherwise the player walks there or plays NOPE on the spot.
 * StartInteraction checks type and ownership again. On success it forces the linked portal states
 * and can save the place. actionTimeLeft keeps the object in action for at least minActionTime.
 * needRefresh holds back the collider refresh until the humanoid's action ends or the interaction
 * stops.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class UseItemInteractive : AbstractStatefullInteractive
{
	public InteractionSpot interactionSpot;
	public ItemType needItem;
	public HumanoidActionType humanoidAction;
	/// <summary>
	/// When true, a wrong item still sends the humanoid to the spot. When false, the humanoid stops
	/// and plays NOPE where it stands, and GetNewInteractionSpot builds a fixed spot that looks at
	/// this transform.
	/// </summary>
	public bool moveOnNope;
	/// <summary>
	/// Seconds the object keeps reporting IsOnAction after a successful use, counted down in
	/// LoopInteraction.
	/// </summary>
	public float minActionTime;
	public bool hasSavePortal;
	/// <summary>
	/// Each entry is forced once, on the successful use.
	/// </summary>
	public Portal.PortalActionInteractiveState[] interactiveToForces;
	public AbstractInteractiveState.OperatedOperation[] useConditions = null;
	public InteractionPadInfo padInfos;

	/// <summary>
	/// Once set, the object cannot be used again. Collider refreshes keep colliders off, and
	/// IsRadarNew returns false.
	/// </summary>
	private bool used;
	private float actionTimeLeft;
	private bool needRefresh;
	/// <summary>
	/// Set only while unused, in OnChangeCamera. Loop refreshes colliders only while it is true.
	/// </summary>
	private bool canBeUsedOnCamera;

	public override void Init()
	{
		used = false;
		actionTimeLeft = 0;
		SearchPlace();
		InitColliders();
	}

	public override void Loop()
	{
		// Each frame while unused and on a usable camera, the colliders are re-checked against the
		// use conditions, but not while the player's humanoid is in an action.
		if (!used && canBeUsedOnCamera)
		{
			if (!GameController.GetInstance().GetPlayerController().GetHumanoid().IsOnAction())
			{
				RefreshCollidersAndRenderers();
			}
		}
	}

	public override void PhysicLoop()
	{

	}

	/// <summary>
	/// Clears the timer and the pending refresh; used is kept as it is.
	/// </summary>
	public override void Resume()
	{
		actionTimeLeft = 0;
		needRefresh = false;
	}

	public override void PrepareInteraction(HumanoidMove humanoid)
	{
	}

	public override void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
	{
		if (!used)
		{
			// Needs all three: an item is given, its type matches needItem, and it is owned.
			// Anything else gets the NOPE action.
			if (item != null && item.itemType == needItem && item.IsOwned())
			{
				used = true;
				humanoid.StartAction(humanoidAction, null, false);
				actionTimeLeft = minActionTime;
				// The collider refresh is left to LoopInteraction, once the humanoid's action
				// ends, or to StopInteraction.
				needRefresh = true;
				if (interactiveToForces != null)
				{
					foreach (Portal.PortalActionInteractiveState actionToForce in interactiveToForces)
					{
						actionToForce.ForceActionInteractiveState();
					}
				}
				if (hasSavePortal)
				{
					GameController.GetInstance().GetPlaceController().GetGameSave().SavePlace(GetPlace());
				}
			}
			else
			{
				humanoid.StartAction(HumanoidActionType.NOPE, null, false);
			}
		}
	}

	private void RefreshCollidersAndRenderers()
	{
		// Colliders stay on only while unused and while every use condition holds.
		EnableColliders(!used && CheckUseCondition());
	}

	public override void StopInteraction(HumanoidMove humanoid)
	{
		if (needRefresh)
		{
			RefreshCollidersAndRenderers();
			needRefresh = false;
		}
	}

	public override void LoopInteraction(HumanoidMove humanoid)
	{
		// May go slightly negative, which still counts as not in action. For example, 0.5 with
		// frames of 0.3 gives 0.2, then -0.1.
		if (actionTimeLeft > 0)
		{
			actionTimeLeft -= Time.deltaTime;
		}
		if (needRefresh && !humanoid.IsOnAction())
		{
			RefreshCollidersAndRenderers();
			needRefresh = false;
		}
	}

	public override bool ForceTransition(HumanoidMove humanoid)
	{
		return IsOnAction(humanoid);
	}

	public override bool ForceQuit(HumanoidMove humanoid)
	{
		UIController ui = GameController.GetInstance().GetUIController();
		// Quits only when neither side is in action, no cutoff transition is running and no close
		// zoom is open.
		return !IsOnAction(humanoid) && !ui.cutoffUI.IsOnTransition() && !ui.closeZoomUI.IsOnZoom();
	}

	public override bool ForcePlayerToRun()
	{
		return false;
	}

	public override bool ForcePlayerToWalk()
	{
		return false;
	}

	private bool IsOnAction(HumanoidMove humanoid)
	{
		return IsOnAction() || humanoid.IsOnAction();
	}

	public override bool IsOnAction()
	{
		return actionTimeLeft > 0;
	}

	public override bool IsEndInteraction(HumanoidMove humanoid)
	{
		return true;
	}

	public override int GetState()
	{
		if (used)
		{
			return 1;
		}
		return 0;
	}

	public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
	{
		if (moveOnNope)
		{
			return interactionSpot.GetCopy(this, 180, humanoid);
		}
		else
		{
			// The fixed spot used when a wrong item should not move the humanoid.
			return new InteractionSpot(this, 180)
			{
				staticPosition = true,
				lookAt = transform

			};
		}
	}

	public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.ITEM;
	}

	public override SpotType GetSpotType()
	{
		if (IsOnAction())
		{
			return SpotType.TRANSITION;
		}
		// While the close zoom is open the spot reports LOOK; otherwise it reports WALK.
		if (GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom())
		{
			return SpotType.LOOK;
		}
		return SpotType.WALK;
	}

	public override bool CanBeUsed(HumanoidMove humanoid)
	{
		AbstractSpot spot = humanoid.GetCurrentSpot();
		bool onCurrentSpot = false;
		// An exact type check, as in other interactives: only a plain InteractionSpot owned by
		// this object counts.
		if (spot.GetType().Equals(typeof(InteractionSpot)))
		{
			InteractionSpot interactionSpot = (InteractionSpot)spot;
			if (GetInstanceID() == interactionSpot.GetInteractive().GetInstanceID())
			{
				onCurrentSpot = true;
			}
		}
		// A used object is never usable. During the minimum action time it stays usable only from
		// its own spot.
		return CheckUseCondition() && (!IsOnAction() || onCurrentSpot) && !used;
	}

	public override int GetNbState()
	{
		return 2;
	}

	public override void ForceState(int newState, bool allowTransition)
	{
		// Any nonzero state, for example 1, marks the object used and 0 marks it unused; the
		// colliders are refreshed at once.
		used = newState != 0;
		RefreshCollidersAndRenderers();
	}

	public override bool OpenKeys()
	{
		return false;
	}

	public override void LookAtInteractive(HumanoidMove humanoid)
	{
		humanoid.LookToward(GetLookDirection(humanoid));
	}

	public override Vector3 GetLookDirection(HumanoidMove humanoid)
	{
		return -transform.forward;
	}

	public override bool IsPlayerOnAction()
	{
		return interactionSpot.IsPlayerOnAction();
	}

	public override bool ReUse()
	{
		return false;
	}

	public override bool IsReady()
	{
		return true;
	}

	public override Vector3 GetTargetPosition()
	{
		return transform.position;
	}

	public override void OnZoomCut(HumanoidMove humanoid)
	{

	}

	public override void OnUnZoomCut(HumanoidMove humanoid)
	{
	}

	public override void OnUnZoomEnd(HumanoidMove humanoid)
	{
	}

	public override void OnChangeCamera(AbstractZoneCamera newCamera)
	{
		// Once used, camera changes are ignored, so the colliders and canBeUsedOnCamera keep their
		// last values.
		if (!used)
		{
			canBeUsedOnCamera = interactionSpot.CanBeUsedOnCamera(newCamera);

			EnableColliders(canBeUsedOnCamera);
		}
	}


	public override void IsOverMouse()
	{
	}

	public override void OnOver()
	{
		GameController.GetInstance().PlayGlobalSound("Play_world_hover", true);
	}

	public override bool IsCinematic()
	{
		return false;
	}

	public override bool NeedLookOnCinematic()
	{
		return true;
	}

	public override void SearchPlaceToLoad(HashSet<PlaceId> linkedPlace)
	{
		// Only a cutoff camera links a place; the place comes from its target zone loader's level
		// and place id.
		if (interactionSpot.interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF)
		{
			linkedPlace.Add(new PlaceId(interactionSpot.interactiveCamera.targetZoneLoader.level, interactionSpot.interactiveCamera.targetZoneLoader.placeId));
		}
	}

	public override bool CanBeEscaped()
	{
		return GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom();
	}

	public override bool ToSave()
	{
		return true;
	}

	public override int GetDefaultState()
	{
		return 0;
	}

	public Transform GetAnchorTransform()
	{
		return null;
	}

	public float GetSpeed()
	{
		return 1;
	}

	public override bool NeedInteraction()
	{
		return true;
	}

	public override InteractiveCursorType GetAimCursor()
	{
		return InteractiveCursorType.MOVE;
	}

	public override void OnItem(ItemDefinition item)
	{
		PlayerController player = GameController.GetInstance().GetPlayerController();
		// Items dropped while the player is in an action are ignored.
		if (!player.IsOnAction())
		{
			HumanoidMove humanoid = player.GetHumanoid();
			// Ownership is not checked here; StartInteraction checks it when the humanoid reaches
			// the spot.
			if (item != null && item.itemType == needItem)
			{
				InteractionSpot newInteractionSpot = interactionSpot.GetCopy(this, 180, humanoid);
				newInteractionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.OFF;
				newInteractionSpot.SetItemToUse(item);
				humanoid.ChangeSpot(newInteractionSpot, false);
				// Only a matching item launches the player cinematic. A wrong item with moveOnNope
				// only moves the humanoid.
				player.LaunchCinematic();
			}
			else
			{
				if (moveOnNope)
				{
					InteractionSpot newInteractionSpot = interactionSpot.GetCopy(this, 180, humanoid);
					newInteractionSpot.interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.OFF;
					newInteractionSpot.SetItemToUse(item);
					humanoid.ChangeSpot(newInteractionSpot, false);
				}
				else
				{
					// Stops the humanoid, turns it toward the object and plays NOPE without moving
					// it.
					humanoid.Stop(false, false, true);
					humanoid.LookAt(transform.position);
					humanoid.StartAction(HumanoidActionType.NOPE, null, false);
				}
			}
		}
	}

	public override void OnDragOver()
	{
	}

	public override bool CanReceiveItem()
	{
		return true;
	}

	public override void Hide()
	{
	}

	public override bool CanBeUsedByPlayer()
	{
		return colliderEnabled && CanBeUsed(GameController.GetInstance().GetPlayerController().GetHumanoid());
	}

	public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
	{
		return null;
	}

	public override PNJ GetFollowable()
	{
		return null;
	}

	private bool CheckUseCondition()
	{
		if (useConditions != null)
		{
			foreach (AbstractInteractiveState.OperatedOperation operation in useConditions)
			{
				if (!operation.IsValid())
				{
					return false;
				}
			}
		}
		return true;
	}

	protected override InteractionPadInfo GetPadInfos()
	{
		return padInfos;
	}

	public override OverableUI TryEnterUI(bool onSelect)
	{
		return null;
	}

	public override bool DisplayCursor()
	{
		return true;
	}

	public override ItemReceiver GetItemReceiver()
	{
		// Acts as the item receiver only while the player could use it right now; otherwise it
		// returns null.
		if (CanBeUsedByPlayer())
		{
			return this;
		}
		else
		{
			return null;
		}
	}

	public override bool InRadar()
	{
		return padInfos.dists.Length != 0;
	}

	public override AbstractPadInteractive[] GetRadarInteractives()
	{
		return new AbstractPadInteractive[0];
	}

	public override AbstractPadUI GetUIBrowser()
	{
		return null;
	}

	public override bool IsRadarNew()
	{
		return !used;
	}

	public override void FlagHasBeenUsed()
	{
	}

	public override bool HasBeenFlagUsed()
	{
		return false;
	}
}
