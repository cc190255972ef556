using System;

[Serializable]
public class ItemDefinition
{
    public ItemType itemType;
    public AbstractInteractiveLoader ownedState;

    public bool IsOwned()
    {
        return ownedState.GetState() > 0;
    }

    // An item is carried within the level where it was found
    public bool DisplayOnInventory(Place place)
    {
        return IsOwned() && ownedState.level == GameController.GetInstance().GetPlaceController().levelDefinition.SearchPlaceId(place).level;
    }
}
