/*
 * Moves the humanoid through a portal with one class in two modes. A launched spot walks to the
 * portal exit and stays IN_PROGRESS until the cutoff calls SwitchCamera. ComeOut then resumes the
 * linked portal's place with saving, gives the humanoid a non-launched spot and points the camera
 * at that portal's zone. The non-launched spot places the humanoid at the exit, walks it to the
 * enter point, then finishes and tries the portal's automatic action.
 */
using UnityEngine;

// Go through a portal: leaving the place (launched) until the cutoff switches the place, or coming out of it into the place
public class PortalSpot : AbstractStateSpot, CutoffDefinition
{
    private Portal portal;
    /// <summary>
    /// True when going into the portal, false when coming out of it.
    /// </summary>
    private bool launched;

    public PortalSpot(Portal newPortal, bool newLaunched)
    {
        portal = newPortal;
        launched = newLaunched;
    }

    // On black screen: the humanoid comes out of the portal in its place
    public static void ComeOut(HumanoidMove humanoid, Portal targetPortal)
    {
        GameController gameController = GameController.GetInstance();
        targetPortal.ForcePortalActionInteractiveState();
        // savePlace is true here, so the place left and the arrival portal are written to the
        // save.
        gameController.GetPlaceController().ResumePlace(targetPortal.GetPlace(), targetPortal, true, true, true, targetPortal.GetZoneCamera());
        humanoid.ChangeSpot(new PortalSpot(targetPortal, false), false);
        gameController.GetCameraController().LookToCameraDefinition(targetPortal.GetZoneCamera(), true);
    }

    public override Vector3 GetTargetPosition()
    {
        return launched ? portal.GetExit(false) : portal.GetEnter();
    }

    public override void Init(HumanoidMove humanoid)
    {
        if (!launched)
        {
            // Coming out starts at the exit position facing the respawn direction.
            humanoid.ChangePosition(portal.GetExit(true), portal.GetRespawnDirection(), false);
        }
        // The down flag applies only when coming out and the portal asks for it.
        humanoid.MoveTo(GetTargetPosition(), false, !launched && portal.NeedStartDown(humanoid));
        spotState = SpotState.IN_PROGRESS;
    }

    public override void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        // Acts once, on the first frame the moving humanoid reaches its destination.
        if (spotState == SpotState.IN_PROGRESS && humanoid.IsMoving() && humanoid.IsAtDestination())
        {
            humanoid.Stop(false, humanoid.IsDown(), false);
            // Only the coming-out spot finishes; the launched one stays IN_PROGRESS, reporting
            // TRANSITION, until the cutoff replaces it.
            if (!launched)
            {
                spotState = SpotState.SUCCESS;
                portal.TryLaunchActionAuto(humanoid, false);
            }
        }
    }

    public float GetTransitionDelay()
    {
        return portal.uiTransitionDelay;
    }

    public bool SwitchCamera()
    {
        ComeOut(GameController.GetInstance().GetPlayerController().GetHumanoid(), portal.GetLinkedPortalLoader().SearchPortal());
        return true;
    }

    public PlaceId GetTargetPlaceId()
    {
        PortalLoader linkedPortalLoader = portal.GetLinkedPortalLoader();
        return new PlaceId(linkedPortalLoader.level, linkedPortalLoader.placeId);
    }

    public void OnCutoffEnd()
    {
        // A launched spot through a portal marked endDemo starts the load UI when the cutoff ends.
        if (launched && portal.endDemo)
        {
            GameController.GetInstance().GetUIController().loadUI.Launch(true, true);
        }
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        // Default radar interactives only once the spot is finished.
        return IsFinish() ? InGameInteractiveBrowser.GetDefaultRadarInteractives() : new AbstractPadInteractive[0];
    }
}
