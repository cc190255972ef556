/*
 * Walks the player by stick. On each Loop while in progress, it drives the humanoid at its max
 * speed along the stick direction and keeps the target one step ahead. A released stick or a
 * cinematic ends the spot, stopping the humanoid where it stands.
 */
using UnityEngine;

// Move the player with the pad stick: the spot lasts while the stick is pushed
public class PadSpot : AbstractStateSpot
{
    /// <summary>
    /// Stick force from which ForceRun asks for running, using the force read in the last Loop.
    /// </summary>
    private const float RUN_FORCE = 0.9f;

    private float force;

    public override void Init(HumanoidMove humanoid)
    {
        spotState = SpotState.IN_PROGRESS;
        // The target is the player's own position until the first Loop.
        targetPosition = humanoid.GetAgentPosition();
    }

    public override void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        if (spotState == SpotState.IN_PROGRESS)
        {
            InputsController inputsController = GameController.GetInstance().GetInputsController();
            force = inputsController.GetStickForce();
            // A cinematic ends the spot even while the stick is pushed.
            if (force > 0 && !onCinematic)
            {
                Vector3 direction = Utils.To3D(inputsController.GetStickDirection());
                humanoid.UpdateVelocity(direction * humanoid.GetMaxSpeed(), direction, humanoid.rotationSpeed);
                targetPosition = humanoid.GetAgentPosition() + direction;
            }
            else
            {
                ForceFinish(humanoid);
            }
        }
    }

    public override SpotType GetSpotType(HumanoidMove humanoid)
    {
        return SpotType.WALK;
    }

    public override bool ForceRun()
    {
        return force >= RUN_FORCE;
    }

    public override void ForceFinish(HumanoidMove humanoid)
    {
        base.ForceFinish(humanoid);
        humanoid.Stop(false, false, false);
        // After stopping, the target is reset to where the humanoid stands.
        targetPosition = humanoid.GetAgentPosition();
    }

    public override bool CanSwitchToStickMove(HumanoidMove humanoid)
    {
        // Always true; the exact type test in PadController.PostLoop still keeps a running PadSpot
        // from being replaced by a new one.
        return true;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return InGameInteractiveBrowser.GetDefaultRadarInteractives();
    }
}
