/*
 * Stops the player, starts the new-tatoo action and the tatoo animation, and finishes once both
 * have ended. targetPosition stays at the agent position taken at start.
 */
using UnityEngine;

// The player stops and shows its new tatoo, until the action and the tatoo animation end
public class TatooSpot : AbstractStateSpot
{
    public override void Init(HumanoidMove humanoid)
    {
        targetPosition = humanoid.GetAgentPosition();
        humanoid.Stop(false, false, false);
        humanoid.StartAction(HumanoidActionType.NEW_TATOO, null, true);
        GameController.GetInstance().GetPlayerController().tatoo.StartTatooAnimation();
        spotState = SpotState.IN_PROGRESS;
    }

    public override void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        // Both the humanoid action and the tatoo animation must be over.
        if (spotState == SpotState.IN_PROGRESS && !humanoid.IsOnAction() && !GameController.GetInstance().GetPlayerController().tatoo.IsOnAnimation())
        {
            spotState = SpotState.SUCCESS;
        }
    }

    public override bool IsPlayerOnAction()
    {
        return !IsFinish();
    }
}
