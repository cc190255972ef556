/*
 * Runs the player character every frame: it reads the cursor target from the inputs controller,
 * then, based on the current spot type, cinematic state and UI state, decides whether a click
 * changes the humanoid's spot, quits it or defers a cinematic. After that it runs the humanoid
 * loop and the tattoo loop, picks the cursor, handles pending page reveals and swaps the head
 * mesh. Init must run before Loop, PhysicLoop or any accessor, because it caches the humanoid,
 * renderers and colliders. A deferred cinematic spot is promoted to the active cinematic spot once
 * no cutoff transition runs, and is cleared when that spot finishes.
 */
using System.Collections.Generic;

using UnityEngine;

public class PlayerController : MonoBehaviour {
	public PlayerJournal playerJournal;
	public PlayerTatoo tatoo;
	public SkinnedMeshRenderer playerMainMesh;
	public Mesh noHeadMesh;
	public Transform collisionTrigger;

	/// <summary>
	/// Cached once in Init from all children, so DisplayPlayer, ShowPlayerShadow and
	/// DisplayPlayerColliders only affect components present at that moment.
	/// </summary>
	private Renderer[] playerRenderers;
	private Collider[] playerColliders;
	/// <summary>
	/// Filled by AddPageToRevele; Loop reveals and empties the whole list in one pass.
	/// </summary>
	private List<PageRevelator> pageRevelators;

	private HumanoidMove playerMove;

	/// <summary>
	/// A non-null cinematicSpot marks a running cinematic; deferedCinematicSpot waits until the
	/// cutoff UI ends its transition before it becomes cinematicSpot.
	/// </summary>
	private AbstractSpot cinematicSpot, deferedCinematicSpot;
	/// <summary>
	/// Recomputed at the start of each Loop, so IsOnCinematic returns the value from the latest
	/// Loop call.
	/// </summary>
	private bool onCinematic;

	/// <summary>
	/// The mesh found on playerMainMesh at Init, restored whenever the place shows the head again.
	/// </summary>
	public Mesh defaultMesh;
	/// <summary>
	/// Lets UpdatePlayerHead assign sharedMesh only when the wanted state differs from the current
	/// one.
	/// </summary>
	private bool headDisplayed;

	private float initialRunSpeed;

	/**
	 * Initialize the player
	 * portal : Origin portal
	 */
	public void Init(Portal portal) {
		playerMove = GetComponentInChildren<HumanoidMove>();
		playerRenderers = GetComponentsInChildren<Renderer>();
		playerColliders = GetComponentsInChildren<Collider>();
		pageRevelators = new List<PageRevelator>();
		
		// Read once so ChangeRunSpeed always scales this base value instead of compounding earlier
		// changes.
		initialRunSpeed = playerMove.runSpeed;
		
		playerMove.Init(new PortalSpot(portal, false), false, true, 1f, HumanoidAnimatorType.DEFAULT, 0, UnityEngine.AI.ObstacleAvoidanceType.HighQualityObstacleAvoidance);
		
		cinematicSpot = null;
		deferedCinematicSpot = null;
		onCinematic = false;
		playerJournal.Init();
		tatoo.Init();

		// Recorded before any head swap can happen; headDisplayed is set to true to match this
		// mesh.
		defaultMesh = playerMainMesh.sharedMesh;
		headDisplayed = true;

		// Detaches the trigger from the player hierarchy so it no longer inherits the player's
		// transform.
		collisionTrigger.transform.SetParent(null);
	}
	
	/**
	 * Logic loop of the player
	 */
	public void Loop() {
		GameController gameController = GameController.GetInstance();
		UIController uiController = gameController.GetUIController();
		InputsController inputsController = gameController.GetInputsController();
		bool onZoneAnimation = gameController.GetCameraController().IsOnAnimation();

		// Set from cinematicSpot before the spot can be cleared below, so the frame in which the
		// cinematic finishes still counts as cinematic.
		onCinematic = cinematicSpot != null;
		if(cinematicSpot != null && playerMove.GetCurrentSpot().IsFinish() && !playerMove.IsOnAction()) {
			cinematicSpot = null;
		}

		if(!onCinematic) {
			// The current place can force cinematic mode even when no cinematic spot is set.
			onCinematic = gameController.GetPlaceController().GetCurrentPlace().IsCinematic(playerMove);
		}
		
		uiController.cinematicUI.SetCinetamic(onCinematic);

		InteractiveCursorType cursorFound;
		OverableInteractive overableInteractive;
		ItemReceiver itemReceiver;
		AbstractSpot newSpot = inputsController.SearchNewSpot(transform.position, out cursorFound, out overableInteractive, out itemReceiver);
		OverableUI overUI = inputsController.GetOverUI();

		// Captured once; later checks call GetSpotType again because the spot may change during
		// this Loop.
		SpotType spotType = playerMove.GetCurrentSpot().GetSpotType(playerMove);

		// Any of these conditions blocks world clicks for this frame; ignoreInput is also passed
		// to SetCursor and hides the target cursor further down.
		bool ignoreInput = onZoneAnimation
			|| gameController.GetCameraController().GetTargetZone().IsDisableCursor()
			|| uiController.cutoffUI.IsOnTransition()
			|| (spotType == SpotType.FOLLOW && !playerMove.IsOnAllowedDoorLayer())
			|| uiController.inventoryUI.OnAnimation();
		
		// On UI
		if(overUI != null && overUI.ForceCusorOn() && !onZoneAnimation) {
			// A UI element that forces the cursor takes priority even during cinematics; a click
			// on an item receiver that does not open the inventory moves the player, otherwise the
			// UI handles the click.
			if(itemReceiver != null && inputsController.OnGameClic() && !inputsController.TryOpenInventory(itemReceiver) && newSpot != null) {
				playerMove.ChangeSpot(newSpot, false);
			} else {
				overUI.CheckClick();

				ignoreInput = false;
			}
		// On world logic
		} else if(!ignoreInput && !onCinematic && spotType != SpotType.TRANSITION && !playerMove.IsOnAction()) {
			if(overUI != null) {
				overUI.CheckClick();
			} else if(itemReceiver != null) { // Give an item to a pnj
				if(inputsController.OnGameClic() && !inputsController.TryOpenInventory(itemReceiver) && newSpot != null) {
					playerMove.ChangeSpot(newSpot, false);
				}
			} else {
				switch(spotType) {
				case SpotType.TALK:
					if(inputsController.OnGameClic() && newSpot != null) {
						AbstractSpot formerSpot = playerMove.GetCurrentSpot();
						// Clicking the talk spot already occupied ends the conversation and
						// replaces it with a walk spot at the current agent position, so the
						// player stays in place.
						if(newSpot.IsSameSpot(formerSpot)) {
							formerSpot.Quit(playerMove);
							newSpot = new WalkSpot(playerMove.GetAgentPosition(), playerMove, false, false);
						}
						playerMove.ChangeSpot(newSpot, false);
					}
					break;
				case SpotType.LOOK:
					if(inputsController.OnGameClic()) {
						// While zoomed, MOVE and portal clicks are ignored; an ACTION click quits
						// the look spot and defers the new spot, which becomes a cinematic later
						// in this same Loop if no cutoff transition runs.
						bool onTargeting = uiController.closeZoomUI.IsOnZoom();
						if(!onTargeting && cursorFound == InteractiveCursorType.MOVE) {
							playerMove.GetCurrentSpot().Quit(playerMove);
						} else if(!onTargeting && (cursorFound == InteractiveCursorType.PORTAL_CLOSED || cursorFound == InteractiveCursorType.PORTAL_OPEN)) {
							playerMove.GetCurrentSpot().Quit(playerMove);
						} else if(cursorFound == InteractiveCursorType.ACTION) {
							playerMove.GetCurrentSpot().Quit(playerMove);
							deferedCinematicSpot = newSpot;
						} else if(cursorFound == InteractiveCursorType.TALK) {
							playerMove.ChangeSpot(newSpot, false);
						}
					}
					break;
				case SpotType.AIM:
					// Throw and grab targets move the player; any other cursor is replaced by the
					// spot's aim cursor and a click cancels aiming.
					if(cursorFound == InteractiveCursorType.THROW || cursorFound == InteractiveCursorType.GRAB_MOVE) {
						if(inputsController.OnGameClic() && newSpot != null) {
							playerMove.ChangeSpot(newSpot, false);
						}
					} else {
						cursorFound = playerMove.GetCurrentSpot().GetAimCursor();
						if(inputsController.OnGameClic()) {
							playerMove.GetCurrentSpot().Quit(playerMove);
						}
					}
					break;
				case SpotType.WALK:
				case SpotType.FOLLOW:
					if(inputsController.OnGameClic() && newSpot != null) {
						playerMove.ChangeSpot(newSpot, false);
					}
					break;
				}
			}
		} else if(!ignoreInput && onCinematic && spotType == SpotType.TALK) { // On cinematic actions
			if(overUI != null) {
				overUI.CheckClick();
			} else if(inputsController.OnGameClic()) {
				playerMove.GetCurrentSpot().Quit(playerMove);
			}
		}
		
		if(!ignoreInput && !onCinematic) {
			inputsController.PostLoop();
		}

		playerMove.Loop(true, onCinematic, false, gameController.GetPlaceController().GetCurrentPlace().GetPlayerSpecificAnimation());
		
		// The tattoo loop runs only outside pause, and either inside a cinematic interaction whose
		// interactive is exactly a PNJGhost (subclasses fail the type check) or in free play with
		// no deferred spot, transition or action.
		if(!gameController.GetPauseController().InPause()
				&& ((onCinematic && playerMove.GetCurrentSpot().GetType().Equals(typeof(InteractionSpot))
						&& ((InteractionSpot)playerMove.GetCurrentSpot()).GetInteractive().GetType().Equals(typeof(PNJGhost)))
					|| (!onCinematic && !ignoreInput && deferedCinematicSpot == null && !uiController.cutoffUI.IsOnTransition() && !playerMove.IsOnAction() && playerMove.GetCurrentSpot().GetSpotType(playerMove) != SpotType.TRANSITION))) {
			tatoo.Loop();
		}

		// On cinematic logic and regular check
		if(overUI != null && overUI.ForceCusorOn() && !onZoneAnimation) {
			ignoreInput = false;
			cursorFound = overUI.GetCursorType();
		} else if(deferedCinematicSpot != null && !uiController.cutoffUI.IsOnTransition()) {
			cinematicSpot = deferedCinematicSpot;
			deferedCinematicSpot = null;
			playerMove.ChangeSpot(cinematicSpot, false);
			cursorFound = InteractiveCursorType.CINEMATIC;
			ignoreInput = true;
		} else if(onCinematic) {
			cursorFound = InteractiveCursorType.CINEMATIC;
			// Inside a cinematic, input stays usable only on a TALK spot.
			ignoreInput = ignoreInput || spotType != SpotType.TALK;
		} else if(playerMove.IsOnAction()) {
			ignoreInput = true;
		} else if(playerMove.GetCurrentSpot().GetSpotType(playerMove) == SpotType.LOOK) {
			if(cursorFound == InteractiveCursorType.PORTAL_CLOSED || cursorFound == InteractiveCursorType.PORTAL_OPEN) {
				// In LOOK mode a portal click only quits looking, so portal cursors are shown as
				// MOVE.
				cursorFound = InteractiveCursorType.MOVE;
			}
			ignoreInput = ignoreInput || uiController.cutoffUI.IsOnTransition();
		} else if(playerMove.GetCurrentSpot().GetSpotType(playerMove) == SpotType.TRANSITION) {
			ignoreInput = true;
		} else if(uiController.cutoffUI.IsOnTransition()) {
			ignoreInput = true;
		} else if(pageRevelators.Count > 0) {
			// Pages are revealed unless the humanoid is both down and moving, and only when the
			// inventory is not animating.
			if(!playerMove.IsDown() || !playerMove.IsMoving()) {
				if(!uiController.inventoryUI.OnAnimation()) {
					foreach(PageRevelator pageRevelator in pageRevelators) {
						pageRevelator.RevelePage();
					}
					pageRevelators.Clear();
					// On an angle or when down, the journal opens directly; otherwise the player
					// stops, and DEFAULT or STEALTH animators play the journal action with the
					// prop in hand.
					if(playerMove.IsOnAngle() || playerMove.IsDown()) {
						gameController.GetJournal().AutoOpenJournal();
					} else {
						playerMove.Stop(false, false, true);
						if((playerMove.GetAnimatorType() == HumanoidAnimatorType.DEFAULT || playerMove.GetAnimatorType() == HumanoidAnimatorType.STEALTH) && !playerMove.IsDown()) {
							playerMove.StartAction(HumanoidActionType.JOURNAL, null, false);
							playerJournal.Show();
						} else {
							gameController.GetJournal().AutoOpenJournal();
						}
					}
					ignoreInput = true;
				}
			}
		}
		
		// Exact FollowSpot type check: the player stops when the leader is no longer followable.
		if(playerMove.GetCurrentSpot().GetType().Equals(typeof(FollowSpot)) && !((FollowSpot)playerMove.GetCurrentSpot()).GetLeader().FollowableByPlayer()) {
			playerMove.Stop(false, false, true);
		}

		uiController.toolTipUI.Loop();

		inputsController.SetCursor(cursorFound, ignoreInput);
		
		if(ignoreInput || onCinematic || cursorFound == InteractiveCursorType.AIM || uiController.detectionHaloUI.IsOnAttack()) {
			GameController.GetInstance().targetCursor.Hide();
		}

		// During cinematics the previous interactive is dropped; otherwise action animations stop
		// unless picking, transitioning or zoomed, and hover feedback fires unless dragging.
		if(onCinematic) {
			inputsController.RemovePreviousInteractive();
		} else {
			if(!playerMove.IsPicking() && !gameController.uiController.cutoffUI.IsOnTransition() && !gameController.uiController.closeZoomUI.IsOnZoom()) {
				playerMove.StopActionsAnimation();
			}
			if(overableInteractive != null && !inputsController.IsDragging()) {
				overableInteractive.OnOver();
			}
		}

		UpdatePlayerHead();
	}

	/**
	 * Phisic loop of the player
	 */
	public void PhysicLoop() {
		CameraController cameraController = GameController.GetInstance().GetCameraController();

		// canRun is refreshed from the camera zone every physics step; its negation is passed
		// together with the force-run flag.
		playerMove.canRun = cameraController.PlayerCanRun();
		playerMove.PhysicLoop(cameraController.PlayerForceRun(), !playerMove.canRun);
	}

	/**
	 * Launch a cinematic on the current player spot
	 */
	public void LaunchCinematic() {
		// Reuses the current spot; Loop clears it once that spot finishes and no action is
		// playing.
		cinematicSpot = playerMove.GetCurrentSpot();
	}

	/**
	 * Launch a cinematic on a new spot
	 * cinematicInteractive : Cinematic interactive to moved to 
	 * forceStaticSpot : Should the interactive spot move
	 */
	public void LaunchCinematic(AbstractInteractive cinematicInteractive, bool forceStaticSpot) {
		// forceStaticSpot pins the new spot's position before it becomes the active cinematic
		// spot.
		InteractionSpot newCinematicSpot = cinematicInteractive.GetNewInteractionSpot(playerMove);
		if(forceStaticSpot) {
			newCinematicSpot.SetStaticPosition(true);
		}
		cinematicSpot = newCinematicSpot;
		playerMove.ChangeSpot(cinematicSpot, false);
	}

	/**
	 * Is the player on cinematic spot
	 */
	public bool IsOnCinematicSpot() {
		return cinematicSpot != null;
	}

	/**
	 * Return the humanoid of the player
	 */
	public HumanoidMove GetHumanoid() {
		return playerMove;
	}

	/**
	 * Is the player on action
	 */
	public bool IsOnAction() {
		// True while a cinematic spot is set, even when the spot itself reports no action.
		return playerMove.GetCurrentSpot().IsPlayerOnAction() || cinematicSpot != null;
	}

	/**
	 * Is the player displayed
	 */
	public bool IsDisplayed() {
		// Returns true as soon as one renderer is enabled; with no renderers it returns false.
		foreach(Renderer playerRenderer in playerRenderers) {
			if(playerRenderer.enabled)
				return true;
		}
		return false;
	}

	/**
	 * Toogle the player displayed status
	 * display : Should the player be displayed
	 */
	public void DisplayPlayer(bool display) {
		foreach(Renderer playerRenderer in playerRenderers) {
			playerRenderer.enabled = display;
		}
	}

	/**
	 * Toogle the player shadow
	 * displayShadow : Should the shadow of the player be displayed
	 */
	public void ShowPlayerShadow(bool displayShadow) {
		foreach(Renderer playerRenderer in playerRenderers) {
			if(displayShadow) {
				playerRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			} else {
				playerRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			}
		}
	}

	/**
	 * Pause the animator of the player
	 * pause : Should the animator be paused
	 */
	public void PausePlayerAnimator(bool pause) {
		playerMove.GetAnimator().SetPause(pause);
	}

	/**
	 * Toogle the player collider
	 * display : Should the player colliders be enabled
	 */
	public void DisplayPlayerColliders(bool display) {
		foreach(Collider playerCollider in playerColliders) {
			playerCollider.enabled = display;
		}
	}

	/**
	 * Add a page to revele
	 * pageRevelator : Page revelator to revele
	 */
	public void AddPageToRevele(PageRevelator pageRevelator) {
		pageRevelators.Add(pageRevelator);
		// Forces the current spot to finish its move; Loop reveals the queued pages only when the
		// humanoid is not both down and moving.
		playerMove.GetCurrentSpot().ForceFinishMove();
	}

	/**
	 * Revele all page pending
	 */
	public void ClearPageToRevele() {
		pageRevelators.Clear();
	}

	/**
	 * Are some pages pending to be revele
	 */
	public bool HasPageToRevele() {
		return pageRevelators.Count > 0;
	}

	/**
	 * Is the player on cinematic
	 */
	public bool IsOnCinematic() {
		return onCinematic;
	}
	
	/**
	 * Should the animation system force to update the camera zone
	 */
	public bool ForceUpdateCameraZone() {
		// True only while moving, and only after a UI click or when following.
		return playerMove.IsMoving() && (GameController.GetInstance().GetInputsController().OnUiClic() || playerMove.GetCurrentSpot().GetSpotType(playerMove) == SpotType.FOLLOW);
	}

	/**
	 * Add an new cinematic spot
	 * newCinematiCSpot : The new cinematic spot to play
	 */
	public void SetDeferedCinematicSpot(AbstractSpot newCinematiCSpot) {
		deferedCinematicSpot = newCinematiCSpot;
	}

	private void UpdatePlayerHead() {
		// The place decides each frame; the mesh changes only on a transition, for example from
		// true to false it switches to noHeadMesh.
		bool displayPlayerHead = GameController.GetInstance().GetPlaceController().GetCurrentPlace().DisplayPlayerHead();
		if(displayPlayerHead != headDisplayed) {
			if(displayPlayerHead) {
				playerMainMesh.sharedMesh = defaultMesh;
			} else {
				playerMainMesh.sharedMesh = noHeadMesh;
			}

			headDisplayed = displayPlayerHead;
		}
	}

	/**
	 * Clear the defered cinematic spot
	 */
	public void StopDeferedCinematicSpot() {
		deferedCinematicSpot = null;
	}

	/**
	 * Clear the cinematic spot
	 */
	public void StopCinematicSpot() {
		cinematicSpot = null;
	}

	/**
	 * Update the run speed of the player
	 * additionalPlayerSpeedRate : Rate of additionnal run speed to apply to the player
	 */
	public void ChangeRunSpeed(float additionalPlayerSpeedRate) {
		// Example: initial run speed 4 and rate 0.5 give 6; rate 0 restores 4.
		playerMove.ChangeRunSpeed(initialRunSpeed * (1f + additionalPlayerSpeedRate));
	}
}
