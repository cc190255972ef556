/*
 * Close button of the language validation popup: it runs its roll-over loop only while active and,
 * on a cursor click, plays the cancel sound and asks the owning popup to hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseLanguageValidationUI : RollButtonUI
{
    public Image closeImg;

	LanguageValidationUI languageValidationUI;

    /// <summary>
    /// The owner must be set here before any click, since CheckClick calls Hide on it.
    /// </summary>
    public void Init(LanguageValidationUI newLanguageValidationUI)
    {
        languageValidationUI = newLanguageValidationUI;
        gameObject.SetActive(true);
        InitRoll();
    }

    public void Loop()
    {
        if (gameObject.activeSelf)
        {
            HideIfKeyboard(closeImg);
            LoopRoll();
        }
    }

    public void Resume()
    {
        // Clears the hover highlight so a reopened popup starts with the button not hovered.
        over.gameObject.SetActive(false);
		isOver = false;
    }

    public override void CheckClick()
    {
		GameController gameController = GameController.GetInstance();
		InputsController inputsController = gameController.GetInputsController();
		// Ignored when the cursor is off, so only a cursor click closes the popup through this
		// button.
		if (!inputsController.IsCursorOff() && inputsController.OnUiClic())
		{
			gameController.PlayGlobalSound("Play_generic_annul");
			languageValidationUI.Hide();
		}
	}

    public override bool IsDisplayed()
    {
        return gameObject.activeSelf;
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
