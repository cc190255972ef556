/*
 * Close button of the stat panel, driven by the roll-over base class; a cursor click plays the
 * cancel sound and hides the stat panel held by the UI controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseStatUI : RollButtonUI
{
    public Image closeImg;

    public void Init()
    {
        gameObject.SetActive(true);
        InitRoll();
    }

    public void Loop()
    {
        // Runs while the journal or the inventory is open, not on this button's own active state.
        if (!GameController.GetInstance().GetJournal().IsClosed() || !GameController.GetInstance().GetInventory().IsClosed())
        {
            HideIfKeyboard(closeImg);
            LoopRoll();
        }
    }

    public void Resume()
    {
        over.gameObject.SetActive(false);
        // Also reapplies the keyboard-mode hiding of the close image when the panel is shown
        // again.
        HideIfKeyboard(closeImg);
        isOver = false;
    }

    public override void CheckClick()
    {
        GameController gameController = GameController.GetInstance();
        InputsController inputsController = gameController.GetInputsController();
        if (!inputsController.IsCursorOff() && inputsController.OnUiClic())
        {
			gameController.PlayGlobalSound("Play_generic_annul");
			gameController.GetUIController().statUI.Hide();
		}
	}

    /// <summary>
    /// Visibility follows the stat panel rather than this object.
    /// </summary>
    public override bool IsDisplayed()
    {
        return GameController.GetInstance().GetUIController().statUI.IsOpen();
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
		return true;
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
