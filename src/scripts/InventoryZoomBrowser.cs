/*
 * Pad browser that cycles through an inventory item's look runes, with left or up going back and
 * right or down going forward, wrapping at both ends. GetLookRune returns the current rune only
 * while it is selected.
 */
using System.Collections.Generic;

// Pad browsing of the look runes of an inventory item
public class InventoryZoomBrowser : AbstractUIBrowser
{
    private InventoryLookRune[] lookRunes;
    private int index;
    private bool selected;

    public InventoryZoomBrowser(ItemZoom item) : base(item.GetInstanceID())
    {
        lookRunes = item.lookRunes;
        index = 0;
        selected = false;
    }

    public override void ResetPosition(int newI, int newJ)
    {
        index = newI;
    }

    public override void RefreshSelectedUI(OverableUI previsouSelectedUI, PadStick padStick, IEnumerable<BulleTradUI> bulles, bool isCursorOff)
    {
        // Selection is lost when the cursor is on or the item has no runes, which also prevents a
        // modulo by zero below.
        selected = !isCursorOff && lookRunes.Length > 0;
        if (selected)
        {
            switch (padStick.GetPadDirection())
            {
                case PadStick.PadDirection.LEFT:
                case PadStick.PadDirection.UP:
                    // Adding Length before subtracting keeps the result non-negative: with 3
                    // runes, index 0 goes to 2.
                    index = (index + lookRunes.Length - 1) % lookRunes.Length;
                    break;
                case PadStick.PadDirection.RIGHT:
                case PadStick.PadDirection.DOWN:
                    index = (index + 1) % lookRunes.Length;
                    break;
            }
        }
    }

    public override void QuitBrowser()
    {
        selected = false;
    }

    public InventoryLookRune GetLookRune()
    {
        return selected ? lookRunes[index] : null;
    }
}
