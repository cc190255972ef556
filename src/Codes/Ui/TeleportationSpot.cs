/*
 * Spot that keeps the player at a terminal while the teleport effect plays. Init stops the player
 * and starts the terminal particles, and Loop launches a teleport blink once the current cutoff is
 * over. When the cutoff calls SwitchCamera, the particles stop, the spot succeeds and the player
 * comes out of the target portal; the portal loader also gives the target place.
 */
using UnityEngine;

// Travel from a terminal to the portal of another terminal, through a teleport cutoff
public class TeleportationSpot : AbstractStateSpot, CutoffDefinition
{
    private PortalLoader targetPortalLoader;
    private TerminalInteractive terminalInteractive;
    /// <summary>
    /// Ensures the blink is launched once even though Loop runs every frame.
    /// </summary>
    private bool blinkLaunched;

    public TeleportationSpot(Vector3 newTargetPosition, PortalLoader newTargetPortalLoader, TerminalInteractive newTerminalInteractive)
    {
        targetPosition = newTargetPosition;
        targetPortalLoader = newTargetPortalLoader;
        terminalInteractive = newTerminalInteractive;
    }

    public override void Init(HumanoidMove humanoid)
    {
        // The humanoid is stopped before the particles show and the spot is marked as in progress.
        humanoid.Stop(false, false, false);
        terminalInteractive.launchParticles.gameObject.SetActive(true);
        spotState = SpotState.IN_PROGRESS;
    }

    // The blink waits for the unzoom of the terminal to end
    public override void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        CutoffUI cutoffUI = GameController.GetInstance().GetUIController().cutoffUI;
        // The blink is held back while another cutoff transition, such as the terminal's own
        // unzoom, is still running.
        if (!blinkLaunched && !cutoffUI.IsOnTransition())
        {
            blinkLaunched = true;
            cutoffUI.LaunchBink(this, BlinkType.TELEPORT);
        }
    }

    public float GetTransitionDelay()
    {
        // No delay: the switch follows the blink directly.
        return 0f;
    }

    public bool SwitchCamera()
    {
        terminalInteractive.launchParticles.gameObject.SetActive(false);
        // The spot succeeds at the camera switch, while the blink may still be playing.
        spotState = SpotState.SUCCESS;
        PortalSpot.ComeOut(GameController.GetInstance().GetPlayerController().GetHumanoid(), targetPortalLoader.SearchPortal());
        return true;
    }

    public PlaceId GetTargetPlaceId()
    {
        return new PlaceId(targetPortalLoader.level, targetPortalLoader.placeId);
    }

    public void OnCutoffEnd()
    {
    }

    public override bool IsPlayerOnAction()
    {
        // The player counts as busy until the spot ends.
        return !IsFinish();
    }
}
