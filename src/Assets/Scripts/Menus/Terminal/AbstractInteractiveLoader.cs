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
        if (interactive == null)
        {
            return Mathf.Max(GetPlaceData().GetState(interactiveId), 0);
        }
        return interactive.GetState();
    }

    protected PlaceData GetPlaceData()
    {
        return GameController.GetInstance().GetPlaceController().GetGameSave().GetPlaceData(level, placeId);
    }
}
