/*
 * Terminal screen with three tabs (travel, status, link) and a navigation bar, each handled by its
 * own sub-UI. Resume binds it to a terminal and passes the terminal's number to the sub-UIs; Open
 * shows the screen for the bound terminal and Close hides it and resets the colour effect. Loop
 * drives the sub-UIs while shown and runs a link resolution in two steps: SolveLink stores the
 * definition and, once the link screen's animation is over, the status tab is opened and its link
 * animation started. GetBrowser and GetBrowserId give pad navigation the browser of the tab in
 * use.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerminalUI : MonoBehaviour, AbstractPadUI
{
    public enum TerminalOngletType
    {
        TRAVEL,
        STATUS,
        LINK
    }

    public TerminalNavigationUI terminalNavigationUI;
    public TerminalTravelUI terminalTravelUI;
    public TerminalStatusUI terminalStatusUI;
    public TerminalLinkUI terminalLinkUI;
    public TerminalTransitionUI terminalTransitionUI;
    // Indexed by TerminalInteractive.terminalNumero
    public TerminalDefinition[] terminalDefs;

    /// <summary>
    /// Terminal bound by the last Resume; Open reads it, so Resume with a terminal must come before
    /// Open.
    /// </summary>
    private TerminalInteractive terminalInteractive;
    /// <summary>
    /// Link waiting for the link screen's animation to finish; null when none is pending.
    /// </summary>
    private TerminalDefinition linkToSolve;

    public void Init()
    {
        terminalNavigationUI.Init();
        terminalTravelUI.Init();
        terminalStatusUI.Init();
        terminalLinkUI.Init();
        terminalTransitionUI.Init();
        terminalInteractive = null;
        linkToSolve = null;
        // The screen starts hidden and unbound.
        gameObject.SetActive(false);
    }

    public void Resume(bool hide, TerminalInteractive newTerminalInteractive)
    {
        terminalInteractive = newTerminalInteractive;
        int numero = terminalInteractive.terminalNumero;
        terminalNavigationUI.Resume(numero);
        terminalTravelUI.Resume(numero);
        terminalStatusUI.Resume();
        // terminalNumero indexes terminalDefs, so it must be within the array.
        terminalLinkUI.Resume(terminalDefs[numero], terminalInteractive);
        if (hide)
        {
            gameObject.SetActive(false);
        }
    }

    public void Open(bool activation)
    {
        GameController controller = GameController.GetInstance();
        // Rebinds to the same terminal so that the sub-UIs start from fresh state on every
        // opening.
        Resume(false, terminalInteractive);
        gameObject.SetActive(true);
        controller.GetCameraController().GetColorEffect().SetTerminal(true);
        controller.GetUIController().terminalBandes.SetActive(true);
        terminalNavigationUI.Display(true);
        terminalStatusUI.Display(true);
        terminalLinkUI.OnOpen();
        // Only an activation plays the switch transition and its sound; a plain reopening does
        // not.
        if (activation)
        {
            terminalTransitionUI.Launch();
            controller.PlayGlobalSound("Play_screen_switch", false);
        }
    }

    public void Close()
    {
        GameController controller = GameController.GetInstance();
        // Closing a hidden screen does nothing, so Close can be called at any time.
        if (IsDisplayed())
        {
            terminalNavigationUI.Display(false);
            terminalTravelUI.Display(false);
            terminalStatusUI.Display(false);
            terminalLinkUI.Display(false, false);
            terminalTransitionUI.Hide();
            controller.GetCameraController().GetColorEffect().SetTerminal(false);
            controller.GetUIController().terminalBandes.SetActive(false);
            // A pending link is dropped on close and its status animation never runs.
            linkToSolve = null;
            gameObject.SetActive(false);
        }
    }

    public bool IsDisplayed()
    {
        return gameObject.activeSelf;
    }

    public bool IsOnAnimation()
    {
        return terminalLinkUI.IsOnAnimation() || terminalStatusUI.IsOnAnimation();
    }

    public void SelectOnglet(TerminalOngletType newType)
    {
        terminalNavigationUI.SelectOnglet(newType);
        // Exactly one of the three tabs ends up displayed.
        terminalTravelUI.Display(newType == TerminalOngletType.TRAVEL);
        terminalStatusUI.Display(newType == TerminalOngletType.STATUS);
        terminalLinkUI.Display(newType == TerminalOngletType.LINK, true);
    }

    public void Loop()
    {
        if (IsDisplayed())
        {
            terminalNavigationUI.Loop();
            terminalTravelUI.Loop();
            terminalStatusUI.Loop();
            terminalLinkUI.Loop();

            // The status screen shows the new link once the link screen has finished
            if (linkToSolve != null && !terminalLinkUI.IsOnAnimation())
            {
                SelectOnglet(TerminalOngletType.STATUS);
                terminalStatusUI.LaunchLinkAnimation(linkToSolve);
                linkToSolve = null;
            }
        }
    }

    public void LateLoop()
    {
        terminalLinkUI.LateLoop();
    }

    public void SolveLink(TerminalDefinition terminalDef)
    {
        linkToSolve = terminalDef;
    }

    public void RefreshLinkAchivements()
    {
        AbstractPlateform plateform = GameController.GetInstance().GetPlateformController();
        int nbLinks = 0;
        int nbEnded = 0;
        // Only definitions with at least one speech count as links.
        foreach (TerminalDefinition terminalDef in terminalDefs)
        {
            if (terminalDef.speechs.Length > 0)
            {
                nbLinks++;
                if (terminalDef.IsEnd())
                {
                    nbEnded++;
                }
            }
        }
        if (nbEnded > 0)
        {
            plateform.UnlockAchievement(AchievementType.META_FIRST_LINK);
        }
        // Integer half: with 5 links and 2 ended, 5 / 2 = 2, so the first and half achievements
        // unlock but not the all one.
        if (nbEnded >= nbLinks / 2)
        {
            plateform.UnlockAchievement(AchievementType.META_HALF_LINK);
        }
        if (nbEnded >= nbLinks)
        {
            plateform.UnlockAchievement(AchievementType.META_ALL_LINK);
        }
    }

    public TerminalDefinition GetTerminalDefinition(int terminalNumero)
    {
        return terminalDefs[terminalNumero];
    }

    public TerminalInteractive GetTerminalInteractive()
    {
        return terminalInteractive;
    }

    public AbstractUIBrowser GetBrowser()
    {
        // The travel tab is checked before the link tab; any other tab has no browser.
        if (terminalTravelUI.IsSelected())
        {
            return terminalTravelUI.GetBrowser();
        }
        if (terminalLinkUI.IsSelected())
        {
            return terminalLinkUI.GetCurentTerminalLanguageUI().GetBrowser();
        }
        return null;
    }

    public int GetBrowserId()
    {
        AbstractUIBrowser browser = GetBrowser();
        // Without a browser, the screen's own instance id is used as the id.
        return browser == null ? GetInstanceID() : browser.GetBrowserId();
    }

    public IEnumerable<BulleTradUI> GetBulles()
    {
        // The link sub-UI is itself the sequence of bubbles.
        return terminalLinkUI;
    }
}
