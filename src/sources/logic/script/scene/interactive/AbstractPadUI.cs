/*
 * Declares two getters: a UI browser and an enumerable of BulleTradUI.
 */
using System.Collections.Generic;

public interface AbstractPadUI
{
    AbstractUIBrowser GetBrowser();
    IEnumerable<BulleTradUI> GetBulles();
}
