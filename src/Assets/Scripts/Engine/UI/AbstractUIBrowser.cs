/*
 * Base for UI browsers identified by a fixed integer id set at construction; subclasses supply
 * cursor repositioning, selection refresh and quitting.
 */
using System.Collections.Generic;

public abstract class AbstractUIBrowser
{
    int browserId;

    public abstract void ResetPosition(int newI, int newJ);
	public abstract void RefreshSelectedUI(OverableUI previsouSelectedUI, PadStick padStick, IEnumerable<BulleTradUI> bulles, bool isCursorOff);
    public AbstractUIBrowser(int newBrowserId)
    {
        browserId = newBrowserId;
    }
    public int GetBrowserId()
    {
        return browserId;
    }
    public abstract void QuitBrowser();
}
