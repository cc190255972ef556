/*
 * Pad navigation in the game world, where the selection follows what the player faces rather than
 * the stick. Each update scans the interactives of the player's current spot and keeps the active,
 * usable or followable, visible one with the best priority and then the smallest offset.
 * GetDefaultRadarInteractives builds the usual list for a place: its interactives and its portals,
 * minus one excluded element.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameInteractiveBrowser : AbstractPadInteractiveBrowser
{
    public InGameInteractiveBrowser() : base("InGame")
    {
    }

    public static AbstractPadInteractive[] GetDefaultRadarInteractives(AbstractPadInteractive exclude = null)
    {
        Place place = GameController.GetInstance().GetPlaceController().GetCurrentPlace();
        List<AbstractPadInteractive> interactives = new List<AbstractPadInteractive>();
        // Includes every AbstractInteractive under the place, inactive components included or not
        // as GetComponentsInChildren decides by default.
        interactives.AddRange(place.GetComponentsInChildren<AbstractInteractive>());
        foreach (Portal portal in place.portals)
        {
            interactives.Add(portal);
        }
        if (exclude != null)
        {
            // Compared by instance id, so every entry matching the excluded one is removed.
            interactives.RemoveAll(interactive => interactive.GetInstanceId() == exclude.GetInstanceId());
        }
        return interactives.ToArray();
    }

    // The element that the player faces: the best priority, then the smallest angle
    public override void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff)
    {
        HumanoidMove humanoid = GameController.GetInstance().GetPlayerController().GetHumanoid();
        // Crouching or standing at an angle is passed to each interactive as the cover state.
        bool onCover = humanoid.IsDown() || humanoid.IsOnAngle();
        AbstractPadInteractive best = null;
        int bestPriority = int.MaxValue;
        float bestOffset = float.MaxValue;
        // With the cursor off nothing is scanned and the selection becomes null.
        if (!isCursorOff)
        {
            foreach (AbstractPadInteractive interactive in humanoid.GetCurrentSpot().GetRadarInteractives())
            {
                Vector3 position = interactive.GetCursorWorldPosition();
                AbstractInteractive followable = interactive as AbstractInteractive;
                // An element that cannot be used may still qualify when it can be followed;
                // SkipSeenTest lets an element skip the camera visibility check.
                if (interactive.IsActivate() && (interactive.CanBeUsedByPlayer() || (followable != null && followable.CanBeFollowedByPlayer()))
                    && (interactive.SkipSeenTest() || Utils.IsSeen(position, mainCamera.WorldToScreenPoint(position), mainCamera)))
                {
                    int priority;
                    // Tells each interactive whether it is the current selection when it computes
                    // its offset.
                    bool isPrevious = selected != null && selected.GetInstanceId() == interactive.GetInstanceId();
                    float offset = interactive.GetInteractionOffset(humanoid.transform.position, humanoid.transform.forward, out priority, isPrevious, onCover);
                    // A negative offset rules an element out; a lower priority number beats any
                    // offset, so priority 1 at offset 5 wins over priority 2 at offset 0.
                    if (offset >= 0 && (priority < bestPriority || (priority == bestPriority && offset < bestOffset)))
                    {
                        best = interactive;
                        bestPriority = priority;
                        bestOffset = offset;
                    }
                }
            }
        }
        // Null when no element qualifies.
        selected = best;
    }
}
