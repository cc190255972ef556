/*
 * Pad navigation for a zoomed view where the stick may point anywhere. The selection is kept
 * inside a fixed array of elements and starts at a given initial one. Each stick move jumps to the
 * closest usable element roughly in the stick's direction, measured in screen space from the
 * current one.
 */
using System;
using UnityEngine;

public class ZoomFreeInteractiveBrowser : AbstractPadInteractiveBrowser
{
    private AbstractPadInteractive initial;
    private AbstractPadInteractive[] interactives;

    /// <summary>
    /// The integer id is turned into the string id that the base class keeps.
    /// </summary>
    public ZoomFreeInteractiveBrowser(AbstractPadInteractive newInitial, AbstractPadInteractive[] newInteractives, int newBrowserId) : this(newInitial, newInteractives, newBrowserId.ToString())
    {
    }

    protected ZoomFreeInteractiveBrowser(AbstractPadInteractive newInitial, AbstractPadInteractive[] newInteractives, string newBrowserId) : base(newBrowserId)
    {
        initial = newInitial;
        interactives = newInteractives;
    }

    // The stick goes to the nearest element on the screen in its direction
    public override void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff)
    {
        // A missing selection, or one that is not part of this view, is reset to the initial
        // element without moving, whatever the stick does this frame.
        if (selected == null || Array.IndexOf(interactives, selected) < 0)
        {
            selected = initial;
            return;
        }
        // With the cursor off or the stick at rest the selection stays where it is.
        if (isCursorOff || !padStick.IsOnAction())
        {
            return;
        }
        AbstractPadInteractive current = selected;
        // All offsets are measured in screen pixels from the current element's cursor point, so
        // the stick direction is compared with what the player sees.
        Vector3 origin = current.GetCursorScreenPosition(mainCamera);
        float distMin = float.MaxValue;
        foreach (AbstractPadInteractive interactive in interactives)
        {
            if (interactive != null && interactive != current && interactive.CanBeUsedByPlayer())
            {
                Vector2 offset = interactive.GetCursorScreenPosition(mainCamera) - origin;
                float angle = Vector2.Angle(padStick.GetAxis(), offset);
                // Distance is stretched by the angle to the stick: 100 px at 45° scores 200, and
                // 150 px straight ahead scores 150, so the element straight ahead wins.
                float dist = offset.magnitude * (1 + angle / 45);
                // Elements at 90° or more from the stick are never picked; if none qualifies,
                // selected keeps the current element.
                if (angle < 90 && dist < distMin)
                {
                    selected = interactive;
                    distMin = dist;
                }
            }
        }
    }
}
