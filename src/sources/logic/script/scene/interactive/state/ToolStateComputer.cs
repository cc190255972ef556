/*
 * Gives each action in allActions a different state from 1 to 4 and resets them all if two share a
 * state at resume.
 */
using UnityEngine;

public class ToolStateComputer : AbstractStateComputer
{
    public ActionInteractive[] allActions;

    public override int ResumeState(ActionInteractive currentAction)
    {
        bool sameStateFound = false;
        foreach (ActionInteractive otherAction in allActions)
        {
            // Compares by instance id so the current action does not match itself; any other
            // action with the same state is a clash.
            if(otherAction.GetInstanceID()!=currentAction.GetInstanceID() && otherAction.GetState() == currentAction.GetState())
            {
                sameStateFound = true;
                break;
            }
        }
        if (sameStateFound)
        {
            foreach (ActionInteractive otherAction in allActions)
            {
                // On a clash, every action goes back to its initial state and the inventory UI is
                // refreshed. The returned value is the current action's state after that reset.
                otherAction.ForceState(otherAction.initialState, false);
            }
            GameController gameController = GameController.GetInstance();
            gameController.GetUIController().inventoryUI.RefreshItems(false, false, gameController.GetPlaceController().GetCurrentPlace());
        }
        return currentAction.GetState();
    }

    public override int ComputeState(ActionInteractive currentAction)
    {
        // Returns the lowest state from 1 to 4 that no listed action holds, or 0 when all four are
        // taken. For example, actions at 1 and 2 give 3. The current action's own state counts as
        // taken if it is in the list.
        for (int state = 1; state < 5; state++)
        {
            bool valid = true;
            foreach (ActionInteractive otherAction in allActions)
            {
                if (otherAction.GetState() == state)
                {
                    valid = false;
                    break;
                }
            }
            if (valid)
            {
                return state;
            }
        }
        return 0;
    }
}
