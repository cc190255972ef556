/*
 * Builds a browser that starts on the PNJ or, when there is none, on the first additional
 * interactive, or on null when both are missing.
 */
using System.Collections.Generic;

// The PNJ, for the next line, then the following bulles of its speech
public class PnjInteractiveBrowser : ZoomFreeInteractiveBrowser
{
    public PnjInteractiveBrowser(string newBrowserId, PNJ pnj, AbstractPadInteractive[] additionnalInteractives)
        : base(pnj != null || additionnalInteractives.Length == 0 ? pnj : additionnalInteractives[0], GetInteractives(pnj, additionnalInteractives), newBrowserId)
    {
    }

    private static AbstractPadInteractive[] GetInteractives(PNJ pnj, AbstractPadInteractive[] additionnalInteractives)
    {
        // The list copies the array, so inserting the PNJ leaves the caller's array unchanged.
        List<AbstractPadInteractive> interactives = new List<AbstractPadInteractive>(additionnalInteractives);
        if (pnj != null)
        {
            interactives.Insert(0, pnj);
        }
        return interactives.ToArray();
    }
}
