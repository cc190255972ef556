// In-game button opening the inventory, with the icons of the owned items
public class InventoryUI : RollButtonUI
{
    /// <summary>
    /// Definitions of every item the button may show; Init passes them to the item manager and
    /// GetItem searches them.
    /// </summary>
    public ItemDefinition[] itemDefs;
    public InventoryItemManager itemManager;

    public void Init()
    {
        gameObject.SetActive(true);
        InitRoll();
        itemManager.Init(itemDefs);
    }

    public void Loop()
    {
        LoopRoll();
    }

    // animate : play the new item animation, pulse : then call the player's attention on the button
    public void RefreshItems(bool animate, bool pulse, Place place)
    {
        // The pulse is launched whenever an icon newly appeared, even when animate is false.
        if (itemManager.Refresh(place, animate) && pulse)
        {
            GameController.GetInstance().GetUIController().inventoryPulse.Launch();
        }
    }

    /// <summary>
    /// Linear search by itemType that returns the first match, or null when no definition has that
    /// type.
    /// </summary>
    public ItemDefinition GetItem(ItemType itemType)
    {
        foreach (ItemDefinition itemDef in itemDefs)
        {
            if (itemDef.itemType == itemType)
            {
                return itemDef;
            }
        }
        return null;
    }

    public bool OnAnimation()
    {
        return itemManager.OnAnimation();
    }

    public void ExitRoll()
    {
        ForceExit();
    }

    public override void CheckClick()
    {
        GameController instance = GameController.GetInstance();
        InputsController inputsController = instance.GetInputsController();
        // The click acts only while the inventory is closed.
        if (instance.GetInventory().IsClosed() && inputsController.OnUiClic())
        {
            inputsController.TryOpenInventory(null);
        }
    }

    public override bool IsDisplayed()
    {
        GameController instance = GameController.GetInstance();
        // Hidden while the NewItem animation runs or no icon is shown, since CanOpenInventory is
        // false in both cases.
        return itemManager.CanOpenInventory() && instance.GetInventory().IsClosed() && !instance.GetInputsController().IsDragging();
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.BUTTON;
    }

    public override AbstractRuneTip GetRuneTip()
    {
        return null;
    }

    public override bool CanOver()
    {
        // Unlike the journal and quit buttons, hover is allowed even during a drag, and the cursor
        // is not forced on.
        return true;
    }

    public override bool ForceCusorOn()
    {
        return false;
    }

    public override string GetOverSoundEvent()
    {
        return "Play_inGame_hover";
    }

    public override bool DisplayToolTip()
    {
        return false;
    }
}
