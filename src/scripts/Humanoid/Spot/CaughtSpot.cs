/*
 * Drives the player's caught sequence as both a spot and a cutoff definition. Init halts the
 * humanoid, starts the caught action, launches a cutoff with this object and the chosen blink
 * type, and plays a game-over stringer unless the current place skips it. A later SwitchCamera
 * call made while in RESTART respawns the player at the portal chosen in the constructor and hands
 * movement to a PortalSpot. The private state is CATCHING (the enum default) before Init, then
 * RESTART and WAIT_END, and only ForceFinish sets END. The spot type, spot state and the finish
 * and action queries all read that state.
 */
using UnityEngine;

public class CaughtSpot : AbstractSpot, CutoffDefinition
{
	private enum CaughtState
	{
		CATCHING,
		RESTART,
		WAIT_END,
		END
	}

	private Vector3 targetPosition;

	/// <summary>
	/// Respawn portal loader, fixed at construction: the save's current portal, or the first valid
	/// reset portal of that portal.
	/// </summary>
	private PortalLoader targetPortalLoader;

	private CaughtState state;

	private BlinkType blinkType;

	public CaughtSpot(Vector3 newTargetPosition, BlinkType newBlinkType)
		: base()
	{
		PlaceController placeController = GameController.GetInstance().GetPlaceController();
		targetPosition = newTargetPosition;
		blinkType = newBlinkType;
		// Starts from the save's current portal, which stays the target when that portal lists no
		// reset portals.
		targetPortalLoader = placeController.GetGameSave().GetCurrentPortal();
		Portal portal = targetPortalLoader.SearchPortal();
		if (portal.resetPortals == null)
		{
			return;
		}
		// The first valid entry wins. If none is valid, the current portal is kept.
		foreach (Portal.ResetPortal resetPortal in portal.resetPortals)
		{
			if (resetPortal.IsValid())
			{
				targetPortalLoader = resetPortal.resetPortalLoader;
				break;
			}
		}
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
		GameController instance = GameController.GetInstance();
		PlaceController placeController = instance.GetPlaceController();
		humanoid.Stop(false, false, false);
		humanoid.StartAction(HumanoidActionType.CAUGHT, null, true);
		instance.GetUIController().cutoffUI.LaunchBink(this, blinkType);
		instance.GetPlayerController().StopDeferedCinematicSpot();
		if (!placeController.GetCurrentPlace().skipGameOver)
		{
			placeController.PlayStringer("Courette_gameOver");
		}
		// RESTART arms SwitchCamera to perform the respawn on its next call.
		state = CaughtState.RESTART;
	}

	public void Loop(HumanoidMove humanoid, bool onCinematic)
	{
	}

	public void PhysicLoop(HumanoidMove humanoid)
	{
	}

	public void Quit(HumanoidMove humanoid)
	{
	}

	public SpotType GetSpotType(HumanoidMove humanoid)
	{
		// Reports TRANSITION for the whole sequence and WALK only after ForceFinish has set END.
		if (state == CaughtState.END)
		{
			return SpotType.WALK;
		}
		return SpotType.TRANSITION;
	}

	public float GetTransitionDelay()
	{
		return 0f;
	}

	public bool SwitchCamera()
	{
		// Only the first call after Init respawns the player. Every call, in any state, returns
		// true.
		if (state == CaughtState.RESTART)
		{
			GameController instance = GameController.GetInstance();
			HumanoidMove humanoid = instance.GetPlayerController().GetHumanoid();
			Portal portal = targetPortalLoader.SearchPortal();
			// The state moves on before the respawn calls, so any later SwitchCamera call,
			// including one made during them, does nothing.
			state = CaughtState.WAIT_END;
			portal.ForcePortalActionInteractiveState();
			humanoid.Stop(false, false, true);
			// Resumes the portal's place with the portal's zone camera, then puts the humanoid at
			// the portal exit, facing the portal's respawn direction.
			instance.GetPlaceController().ResumePlace(portal.GetPlace(), portal, true, true, true, portal.GetZoneCamera());
			humanoid.ChangePosition(portal.GetExit(true), portal.GetRespawnDirection(), true);
			// Movement passes to a PortalSpot for this portal. The humanoid is then set down when
			// NeedStartDown asks for it.
			humanoid.ChangeSpot(new PortalSpot(portal, false), false);
			if (portal.NeedStartDown(humanoid))
			{
				humanoid.SetDown(true);
			}
			instance.GetCameraController().LookToCameraDefinition(portal.GetZoneCamera(), true);
		}
		return true;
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
		return true;
	}

	public bool ForceTargetPosition()
	{
		return false;
	}

	public SpotState GetSpotState()
	{
		if (state == CaughtState.END)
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
		return state == CaughtState.END;
	}

	public bool CanSwitchToStickMove(HumanoidMove humanoid)
	{
		return IsFinish();
	}

	public void ForceFinish(HumanoidMove humanoid)
	{
		state = CaughtState.END;
	}

	public bool IsPlayerOnAction()
	{
		return state != CaughtState.END;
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
		return Vector3.up;
	}

	public bool GoToDown()
	{
		return false;
	}

	public bool IsCover()
	{
		return false;
	}

	public PlaceId GetTargetPlaceId()
	{
		// Names the place of the respawn portal loader, not the place where the player was caught.
		return new PlaceId(targetPortalLoader.level, targetPortalLoader.placeId);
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

	public void OnCutoffEnd()
	{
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
		return new AbstractPadInteractive[0];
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
