/*
 * Sets an interactive's state directly when the interactive is found, otherwise in the place data
 * by its id.
 */
using System;

[Serializable]
public class ExternalState : AbstractInteractiveLoader
{
    public void ForceState(int newState)
    {
        AbstractStatefullInteractive interactive = SearchInteractive();
        if (interactive == null)
        {
            GetPlaceData().SetState(interactiveId, newState);
        }
        else
        {
            interactive.ForceState(newState, false);
        }
    }
}
