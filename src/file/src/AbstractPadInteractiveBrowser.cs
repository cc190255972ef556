/*
 * Base of pad navigation: each browser has a string id and decides how the stick moves the
 * selected interactive. Subclasses override UpdateSelectedInteractive and change the selection
 * through its ref parameter, so the caller's selection is replaced in place.
 */
using System;
using UnityEngine;

public abstract class AbstractPadInteractiveBrowser
{
    /// <summary>
    /// A row of elements for a browser, stored as MonoBehaviour so the Unity inspector can hold
    /// them.
    /// </summary>
    [Serializable]
    public class PadInteractiveBrowserLine
    {
        // Elements implementing AbstractPadInteractive
        public MonoBehaviour[] interactives;
    }

    /// <summary>
    /// Set once by the constructor; there is no setter.
    /// </summary>
    private string browserId;

    public AbstractPadInteractiveBrowser(string newBrowserId)
    {
        browserId = newBrowserId;
    }

    public string GetBrowserId()
    {
        return browserId;
    }

    /// <summary>
    /// Called with the current selection, which the implementation may keep or replace; isCursorOff
    /// tells whether the cursor is hidden.
    /// </summary>
    public abstract void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff);
}
