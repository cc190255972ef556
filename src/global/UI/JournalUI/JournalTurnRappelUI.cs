/*
 * Journal button that turns the rappel forward or back, and is offered only when that direction
 * can move. CanTurn asks CanTurnRappelNext when this instance is journal.nextRappel and
 * CanTurnRappelPrev otherwise. IsDisplayed and CheckClick both require it, so at an end of the
 * list that button is hidden and ignores clicks. A valid click plays Play_generic_valid before
 * turning.
 */
using UnityEngine;

public class JournalTurnRappelUI : RollButtonUI
{
    public void Init()
    {
        gameObject.SetActive(true);
        InitRoll();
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

    private bool CanTurn()
    {
        Journal journal = GameController.GetInstance().GetJournal();
        return journal.nextRappel == this ? journal.CanTurnRappelNext() : journal.CanTurnRappelPrev();
    }

    public override void CheckClick()
    {
        GameController gameController = GameController.GetInstance();
        Journal journal = gameController.GetJournal();
        if (journal.IsOpened() && CanTurn() && gameController.GetInputsController().OnUiClic())
        {
            gameController.PlayGlobalSound("Play_generic_valid");
            if (journal.nextRappel == this)
                journal.TurnRappelNext();
            else
                journal.TurnRappelPrev();
        }
    }

    public override bool IsDisplayed()
    {
        // This is checked again on every call, so the button hides as soon as the journal reaches
        // the end in its direction.
        return gameObject.activeSelf && GameController.GetInstance().GetJournal().IsOpened() && CanTurn();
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
        // Hover is refused during a drag.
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
