/*
 * Serializable reference to one statefull interactive, given by level, place id and index,
 * resolved through the place controller. GetState prefers the live interactive. It uses the slot's
 * saved value instead when the place is not loaded, or when a saved state exists and the place has
 * not been resumed with a save. Never-saved states come back as 0 rather than -1.
 */
using System;
using UnityEngine;

[Serializable]
public class AbstractInteractiveLoader
{
    public LevelType level;
    public int placeId;
    public int interactiveId;

    public AbstractStatefullInteractive SearchInteractive()
    {
        Place place = GameController.GetInstance().GetPlaceController().GetPlace(level, placeId);
        if (place == null)
        {
            return null;
        }
        return place.allInteractives.Get(interactiveId);
    }

    public int GetState()
    {
        AbstractStatefullInteractive interactive = SearchInteractive();
        PlaceData placeData = GetPlaceData();
        int savedState = placeData == null ? -1 : placeData.GetState(interactiveId);
        // A place not resumed with the slot holds its scene defaults : the slot's states come first
        if (interactive == null || (savedState >= 0 && !interactive.GetComponentInParent<Place>().HasSaveStates()))
        {
            return Mathf.Max(savedState, 0);
        }
        return interactive.GetState();
    }

    protected PlaceData GetPlaceData()
    {
        GameSave gameSave = GameController.GetInstance().GetPlaceController().GetGameSave();
        // Null when no game save is loaded, which makes GetState read the saved state as -1.
        return gameSave == null ? null : gameSave.GetPlaceData(level, placeId);
    }
}
