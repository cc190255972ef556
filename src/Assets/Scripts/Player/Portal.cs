using System.Collections.Generic;

using UnityEngine;

/**
 * Class handling a portal
 */
public class Portal : MonoBehaviour, AbstractPadInteractive, OverableInteractive {
	public ZoneCamera cameraZone;
	public AlternativeCamera[] altCameraZones;
	public Door door;
	public PortalHideType hide;

	public Guard guard;
	public AbstractInteractive interactionIfClosed;
	public bool runOnPortal;
	
	public PortalLoader linkedPortalLoader;
	public ResetPortal[] alternativeLinkedPortalLoaders;
	public ResetPortal[] resetPortals;
	public bool respanwPortal;
	
	public Vector3 enterOffset, exitOffset, centerOffset;
	public float uiTransitionDelay;
	public BlinkType blinkType;

	public PortailActionAuto[] actionsAuto;
	public PortalActionInteractiveState[] interactiveToForce;
	public bool endDemo;
	
	public AbstractInteractive.InteractionPadInfo padInfos;

	private Place portalPlace;

	/**
	 * Enumeration for the differents hidding status of the door
	 */
	public enum PortalHideType {
		SHOW, // Door always shown
		HIDE, // Door alwaus hidden
		HIDE_IF_CLOSED // If the door is closed shown the shader, else the door
	}

	/**
	 * Serializable class to handle the alternatives camera zone on a zone
	 */
	[System.Serializable]
	public class AlternativeCamera {
		public ZoneCamera altCameraZone;
		public AbstractInteractiveState.OperatedOperation[] conditions;

		/**
		 * Is the alternative camera zone valid
		 */
		public bool IsValid() {
			foreach(AbstractInteractiveState.OperatedOperation condition in conditions) {
				if(!condition.IsValid()) {
					return false;
				}
			}
			return true;
		}
	}

	/**
	 * Serializable class to handle the alternatives I/O portal when the portal is reseted
	 */
	[System.Serializable]
	public class ResetPortal {
		public PortalLoader resetPortalLoader;
		public AbstractInteractiveState.OperatedOperation[] conditions;
		
		/**
		 * Is the alternative I/O portal valid
		 */
		public bool IsValid() {
			foreach(AbstractInteractiveState.OperatedOperation condition in conditions) {
				if(!condition.IsValid()) {
					return false;
				}
			}
			return true;
		}
	}
	
	/**
	 * Serializable class to handle the auto actions when quitting a portal
	 */
	[System.Serializable]
	public class PortailActionAuto {
		public AbstractInteractive actionAuto;
		public bool cinematic;
		public bool cannotBeInterrupted;
		public InteractionSpot.TeleportType teleport;
		public AbstractInteractiveState.OperatedOperation[] actionConditions;
		
		/**
		 * Is the auto action can be launched
		 * isOnPortal : Is the player on portal
		 */
		public bool CanLaunchActionAuto(bool isOnPortal) {
			if(isOnPortal && !cannotBeInterrupted) {
				return false;
			}
			foreach(AbstractInteractiveState.OperatedOperation actionCondition in actionConditions) {
				if(!actionCondition.IsValid()) {
					return false;
				}
			}
			return true;
		}
	}
	
	/**
	 * Serializable class to handle the interactives states to update in the portail entering process
	 */
	[System.Serializable]
	public class PortalActionInteractiveState {
		public AbstractInteractive actionInteractive;
		public int forceState;
		public AbstractInteractiveState.InteractiveOperation[] conditions;
		
		/**
		 * Force update the state of the interactive to forceState if the conditions are valid
		 */
		public void ForceActionInteractiveState() {
			bool conditionValid = true;
			foreach(AbstractInteractiveState.InteractiveOperation condition in conditions) {
				if(!condition.IsValid()) {
					conditionValid = false;
					break;
				}
			}
			if(conditionValid) {
				actionInteractive.ForceState(forceState, false);
			}
		}
	}

	/**
	 * Initialize the portal object
	 */
	public void Init() {
		if(guard != null) {
			guard.Init(door);
		}

		portalPlace = GetComponentInParent<Place>();

		if(GetComponent<AkGameObj>() == null) {
			AkGameObj akGameObj = gameObject.AddComponent<AkGameObj>();
			akGameObj.isEnvironmentAware = false;
		}
	}
	
	/**
	 * Logic loop of the portal
	 */
	public void Loop() {
		if(guard != null) {
			guard.Loop();
		}

		if(interactionIfClosed != null && !interactionIfClosed.HasBeenFlagUsed() && IsOpen()) {
			interactionIfClosed.FlagHasBeenUsed();
		}
	}

	/**
	 * Resume a game in case it was quit
	 */
	public void Resume() {
		if(guard != null) {
			guard.Resume();
		}
	}

	/**
	 * Hide the portal
	 */
	public void Hide() {}

	/**
	 * Get the entering position of the portal
	 */
	public Vector3 GetEnter() {
		if(respanwPortal) {
			return transform.position;
		} else {
			return transform.position + enterOffset;
		}
	}
	
	/**
	 * Get the exit position of the portal
	 * onCameraSwitch : Is this position for camera switch
	 */
	public Vector3 GetExit(bool onCameraSwitch) {
		if(respanwPortal) {
			return transform.position;
		} else if(onCameraSwitch) {
			return transform.position + centerOffset;
		} else {
			return transform.position + exitOffset;
		}
	}

	/**
	 * Get the direction of the portal
	 */
	public Vector2 GetRespawnDirection() {
		if(respanwPortal) {
			return new Vector2(transform.forward.x, transform.forward.z);
		} else {
			Vector3 portalDirection = GetEnter() - GetExit(false);
			return new Vector2(portalDirection.x, portalDirection.z);
		}
	}

	/**
	 * Tries to update the state of all interactives linked to the portal
	 */
	public void ForcePortalActionInteractiveState() {
		GameController gameController = GameController.GetInstance();

		if(!respanwPortal) {
			foreach(PortalActionInteractiveState portalActionInteractiveState in interactiveToForce) {
				portalActionInteractiveState.ForceActionInteractiveState();
			}
		}
		
		foreach(PortalActionInteractiveState placeActionInteractiveState in cameraZone.GetPlace().interactiveToForce) {
			placeActionInteractiveState.ForceActionInteractiveState();
		}

		gameController.GetUIController().inventoryUI.RefreshItems(false, false, portalPlace);
	}

	/**
	 * Launch the attack of the attached guard / PNJ
	 */
	public void LaunchPNJAttack() {
		if(guard != null) {
			door.ForceClosed();
			guard.LaunchPNJAttack(transform.position);
		}
	}

	/**
	 * Is the portal open
	 */
	public bool IsOpen() {
		return door == null || door.GetState() > 0;
	}

	/**
	 * Launch the portal
	 * humanoid : Humanoid trying to use the portal
	 */
	public void Launch(HumanoidMove humanoid) {
		PortalSpot portalSpot = new PortalSpot(this, true);
		humanoid.ChangeSpot(portalSpot, true);

		GameController.GetInstance().GetUIController().cutoffUI.LaunchBink(portalSpot, blinkType);
	}

	/**
	 * Get the zone camera for the current portal
	 */
	public ZoneCamera GetZoneCamera() {
		if(altCameraZones != null) {
			foreach(AlternativeCamera alternativeCameraZone in altCameraZones) {
				if(alternativeCameraZone.IsValid()) {
					return alternativeCameraZone.altCameraZone;
				}
			}
		}
		return cameraZone;
	}

	/**
	 * Get the attached place
	 */
	public Place GetPlace() {
		return cameraZone.GetPlace();
	}
	
	/**
	 * Try to launch an action auto on the portal
	 * humanoid : Humanoid who try to use the portal
	 * forceFinishMove : Should the humanoid force the finish of move after entering the action spot
	 */
	public bool TryLaunchActionAuto(HumanoidMove humanoid, bool forceFinishMove) {
		if(actionsAuto == null || actionsAuto.Length == 0) {
			return false;
		}

		foreach(PortailActionAuto actionAuto in actionsAuto) {
			if(actionAuto.CanLaunchActionAuto(humanoid.IsOnPortalArea())) {
				if(actionAuto.cinematic) {
					GameController.GetInstance().GetPlayerController().LaunchCinematic(actionAuto.actionAuto, false);
				} else {
					InteractionSpot interactionSpot = actionAuto.actionAuto.GetNewInteractionSpot(humanoid);
					interactionSpot.teleport = actionAuto.teleport;
					humanoid.ChangeSpot(interactionSpot, false);

					if(forceFinishMove || actionAuto.cannotBeInterrupted) {
						humanoid.GetCurrentSpot().ForceFinishMove();
					}
				}
				return true;
			}
		}
		return false;
	}

	/**
	 * Can the action auto be played
	 */
	public bool CanLaunchActionAuto() {
		if(actionsAuto == null || actionsAuto.Length == 0) {
			return false;
		}

		foreach(PortailActionAuto actionAuto in actionsAuto) {
			if(actionAuto.CanLaunchActionAuto(false)) {
				return true;
			}
		}
		return false;
	}

	/**
	 * Is the next auto action waiting the end of the portal entering to startup
	 * playerMove : Humanoid moving on the portal
	 */
	public bool NeedStartDown(HumanoidMove playerMove) {
		if(actionsAuto == null || actionsAuto.Length == 0) {
			return false;
		}

		foreach(PortailActionAuto actionAuto in actionsAuto) {
			if(actionAuto.CanLaunchActionAuto(false)) {
				return actionAuto.actionAuto.GetNewInteractionSpot(playerMove).down;
			}
		}
		return false;
	}

	/**
	 * Get the cursor screen world position
	 * camera : Camera used to project the position on screen
	 */
	public Vector3 GetCursorScreenPosition(Camera camera) {
		return camera.WorldToScreenPoint(GetCursorWorldPosition());
	}

	/**
	 * Get the interaction offset
	 * playerPosition : Current position of the player
	 * playerDirection : Currnet direction of the player
	 * priority : Priority of the element found
	 * isPrevious : Is the element the previous element found
	 * onCover : Is the player on cover
	 */
	public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover) {
		if(padInfos == null || GameController.GetInstance().GetPlayerController().GetHumanoid().GetCurrentSpot().GetType().Equals(typeof(PortalSpot))) {
			priority = int.MaxValue;
			return -1f;
		}

		// Check camera zone offset
		return padInfos.GetInteractionOffset(playerPosition, playerDirection, out priority, isPrevious, onCover, false, transform, GetExit(true));
	}

	/**
	 * Is the player near enough of the portal
	 * playerPosition : Current position of the player
	 * playerDirection : Current direction of the player
	 */
	public bool IsNear(Vector3 playerPosition, Vector3 playerDirection) {
		if(padInfos == null) {
			return false;
		}

		int priority;
		return !GameController.GetInstance().GetPlayerController().GetHumanoid().GetCurrentSpot().GetType().Equals(typeof(PortalSpot)) &&
				padInfos.GetInteractionOffset(playerPosition, playerDirection, out priority, false, false, true, transform, GetExit(true)) >= 0f;
	}

	/**
	 * Get a new walk spot on the portal exit
	 * humanoid : Humanoid moving to the portal
	 */
	public AbstractSpot GetNewSpot(HumanoidMove humanoid) {
		return new WalkSpot(GetExit(false), humanoid, false, false);
	}

	/**
	 * Get the cursor corresponding to the portal state
	 */
	public InteractiveCursorType GetCursorType() {
		return InteractiveCursorType.PORTAL_OPEN;
	}

	/**
	 * Get the cursor screen world position
	 */
	public Vector3 GetCursorWorldPosition() {
		return padInfos == null ? transform.position : padInfos.GetCursorWorldPosition(transform);
	}

	/**
	 * Can the cursor be displayed on screen
	 */
	public bool DisplayCursor() {
		return true;
	}

	/**
	 * Get the item receiver if it exists
	 */
	public ItemReceiver GetItemReceiver() {
		return null;
	}

	/**
	 * Launch the 'on over' sound
	 */
	public void OnOver() {
		GameController.GetInstance().PlayGlobalSound("Play_world_hover", true);
	}

	/**
	 * Get the instance id
	 */
	public int GetInstanceId() {
		return this.GetInstanceID();
	}
	
	/**
	 * Is the element found by the radar
	 */
	public bool InRadar() {
		return padInfos.dists.Length != 0;
	}

	/**
	 * Get the reset portal loader if it exists
	 */
	public PortalLoader GetLinkedPortalLoader() {
		if(alternativeLinkedPortalLoaders != null) {
			foreach(ResetPortal resetPortal in alternativeLinkedPortalLoaders) {
				if(resetPortal.IsValid()) {
					return resetPortal.resetPortalLoader;
				}
			}
		}
		return linkedPortalLoader;
	}

	/**
	 * Get all linked portal loaders
	 */
	public List<PortalLoader> GetAllLinkedPortalLoaders() {
		List<PortalLoader> result = new List<PortalLoader>();
		if(alternativeLinkedPortalLoaders != null) {
			foreach(ResetPortal resetPortal in alternativeLinkedPortalLoaders) {
				result.Add(resetPortal.resetPortalLoader);
			}
		}
		result.Add(linkedPortalLoader);
		return result;
	}

	/**
	 * Tells the action to not be affected by line of sight filter
	 */
	public bool SkipSeenTest() {
		return false;
	}

	/**
	 * Is the action discovred for the player 
	 */
	public bool IsRadarNew() {
		return false;
	}

	public OverableUI TryEnterUI(bool onSelect) {
		return null;
	}

	public PNJ GetFollowable() {
		return null;
	}

	public Transform GetLookTransform() {
		return transform;
	}
	
	public bool CanBeUsedByPlayer() {
		return !respanwPortal && IsOpen();
	}
	
	public bool IsActivate() {
		return !respanwPortal && IsOpen();
	}
}

/**
 * Serialized class for I/O portal data
 */
[System.Serializable]
public class PortalLoader {
	public LevelType level;
	public int placeId;
	public int portalId;

	/**
	 * Search the portal
	 */
	public Portal SearchPortal() {
		return SearchPortal(GameController.GetInstance().GetPlaceController());
	}
	
	/**
	 * Search the portal
	 * placeController : Place controller to search the portal
	 */
	public Portal SearchPortal(PlaceController placeController) {
		Place place = placeController.GetPlace(level, placeId);
		if(place == null) {
			return null;
		}
		return place.portals.Get(portalId);
	}
}
