/*
 * Pointer area that registers itself with the inputs controller when the pointer enters and shows
 * a move cursor, with no click, tooltip, over or journal behavior.
 */
using UnityEngine;

public class EmptyOverableUI : PointableUI, OverableUI, OverableInteractive
{
    /// <summary>
    /// Leaves the UI only when forceExit is set, and returns that same flag.
    /// </summary>
    public bool AutoExit(bool forceExit)
    {
        if (forceExit)
        {
            GameController.GetInstance().GetInputsController().ExitUI(this);
        }

        return forceExit;
    }

    public InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.MOVE;
    }

    public override void OnPointerEnter()
    {
        GameController.GetInstance().GetInputsController().EnterUI(this);
    }

    public void CheckClick()
    {
    }

    public bool IsDisplayed()
    {
        return true;
    }

    public override bool ForceCusorOn() { return false; }

    public void OnOver()
    {
    }

    public bool TryOpenJournal()
    {
        return false;
    }

    public override bool DisplayToolTip() { return false; }
}
