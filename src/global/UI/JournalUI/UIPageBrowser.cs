/*
 * Pad browser over the elements of the journal's current page. Each RefreshSelectedUI call first
 * reloads the elements if the journal's language or page id differs from the captured ones. When
 * the stick acts, it then moves the index to the nearest element in the stick's direction. Finally
 * it hovers that element through OverableUI. SelectSlot reloads and jumps to a given slot box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The pad goes through the slots, or else the runes, of the journal page; on the right it goes back to the keys
public class UIPageBrowser : AbstractUIBrowser
{
    private JournalPageBrowsable[] browsables;
    private LanguageType language;
    private int pageId;
    private int i;
    private OverableUI selectedUI;

    public UIPageBrowser(int newBrowserId, JournalPageBrowsable[] newBrowsables, LanguageType newLanguage, int newPageId) : base(newBrowserId)
    {
        browsables = newBrowsables;
        language = newLanguage;
        pageId = newPageId;
        i = 0;
        selectedUI = null;
    }

    public override void ResetPosition(int newI, int newJ)
    {
        i = newI;
    }

    public override void RefreshSelectedUI(OverableUI previsouSelectedUI, PadStick padStick, IEnumerable<BulleTradUI> bulles, bool isCursorOff)
    {
        Journal journal = GameController.GetInstance().GetJournal();
        // Turning a page or switching language makes the captured ids stale; the reload exits the
        // hovered element and restarts at index 0.
        if (journal.GetLanguage() != language || journal.GetJournalLanguageUI(language).GetCurrentPageId() != pageId)
        {
            RefreshPage(journal);
            i = 0;
        }
        if (browsables == null || browsables.Length == 0)
        {
            return;
        }
        // ResetPosition stores any value, so the index is clamped into range before it is used.
        i = Mathf.Clamp(i, 0, browsables.Length - 1);

        if (!isCursorOff && padStick.IsOnAction())
        {
            Vector3 origin = browsables[i].GetCenter();
            int next = -1;
            float distMin = float.MaxValue;
            for (int k = 0; k < browsables.Length; k++)
            {
                Vector2 offset = browsables[k].GetCenter() - origin;
                // Angles are measured on the 2D offset, dropping z. With the stick pointing right
                // and candidates 45 and 70 degrees off, only the first is under 60; among the
                // candidates that pass, the nearest wins.
                if (k != i && Vector2.Angle(padStick.GetAxis(), offset) < 60 && offset.magnitude < distMin)
                {
                    next = k;
                    distMin = offset.magnitude;
                }
            }
            if (next >= 0)
            {
                i = next;
            }
            else if (padStick.GetPadDirection() == PadStick.PadDirection.RIGHT && !journal.TrySwapBrowser())
            {
                QuitBrowser();
                return;
            }
        }

        // Every browsable must also implement OverableUI, or this cast throws
        // InvalidCastException.
        OverableUI ui = (OverableUI)browsables[i];
        // The element is entered again when the caller reports no selection, even if it is already
        // the stored one.
        if (selectedUI == null || previsouSelectedUI == null || selectedUI.GetInstanceId() != ui.GetInstanceId())
        {
            if (selectedUI != null && selectedUI.GetInstanceId() != ui.GetInstanceId())
            {
                selectedUI.AutoExit(true);
            }
            browsables[i].OnEnter();
            ui.OnOver();
            selectedUI = ui;
        }
    }

    private void RefreshPage(Journal journal)
    {
        QuitBrowser();
        browsables = journal.GetJournalPageBrowsables();
        language = journal.GetLanguage();
        pageId = journal.GetJournalLanguageUI(language).GetCurrentPageId();
    }

    public void SelectSlot(JournalSlotBoxUI slotBox)
    {
        RefreshPage(GameController.GetInstance().GetJournal());
        // A slot box that is not on the page gives IndexOf -1, which is raised to the first
        // element.
        i = browsables == null ? 0 : Mathf.Max(Array.IndexOf(browsables, slotBox), 0);
    }

    public override void QuitBrowser()
    {
        if (selectedUI != null)
        {
            selectedUI.AutoExit(true);
            selectedUI = null;
        }
    }
}
