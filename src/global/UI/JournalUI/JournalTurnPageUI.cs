/*
 * Button of the opened journal that turns a page. One class serves both directions: CheckClick
 * compares this instance with journal.nextPage and calls TurnPageNext on a match, else
 * TurnPagePrev. Init activates the button and sets up the roll-over, Loop updates the roll-over
 * only while the button is active, and Hide calls ForceExit before deactivating. Resume clears the
 * hover flag and the over image directly.
 */
using UnityEngine;

public class JournalTurnPageUI : RollButtonUI
{
    public void Init()
    {
        gameObject.SetActive(true);
        InitRoll();
    }

    public void Resume()
    {
        over.gameObject.SetActive(false);
        isOver = false;
    }

    public void Loop()
    {
        if (gameObject.activeSelf)
            LoopRoll();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            ForceExit();
            gameObject.SetActive(false);
        }
    }

    public override void CheckClick()
    {
        GameController gameController = GameController.GetInstance();
        Journal journal = gameController.GetJournal();
        if (journal.IsOpened() && gameController.GetInputsController().OnUiClic())
        {
            // Any instance other than nextPage turns backward.
            if (journal.nextPage == this)
                journal.TurnPageNext();
            else
                journal.TurnPagePrev();
        }
    }

    public override bool IsDisplayed()
    {
        return gameObject.activeSelf && GameController.GetInstance().GetJournal().IsOpened();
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
        // No hover during a drag, so a drag that passes over the button doesn't highlight it.
        return !GameController.GetInstance().GetInputsController().IsDragging();
    }

    public override bool ForceCusorOn()
    {
        return true;
    }

    public override string GetOverSoundEvent()
    {
        return "Play_generic_hover";
    }

    public override bool DisplayToolTip()
    {
        return false;
    }
}
