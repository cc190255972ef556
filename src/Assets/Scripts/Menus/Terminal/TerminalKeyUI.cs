/*
 * One clickable rune key on a terminal keyboard, created at runtime on a journal key's object and
 * bound to one rune id of one language. A click is accepted only for runes that are neither HIDDEN
 * nor NEW. It goes to the terminal link UI when the camera color effect is in terminal mode, and
 * to the visiocode lock UI otherwise. The key also serves as its own rune tip. Init runs once, and
 * Resume runs each time its language is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TerminalKeyUI : RollButtonUI, AbstractRuneTip
{
    public Image runeImg;

    private Animator animator;
    private int runeId;
    private RuneData runeData;
    private LanguageData language;

    /// <summary>
    /// language must be set before SetRuneId, because the rune lookup reads it. The Animator is
    /// cached here, so Resume depends on Init having run.
    /// </summary>
    public void Init(LanguageData newLanguage, int newRuneId)
    {
        language = newLanguage;

        gameObject.SetActive(true);

        InitRoll();
        SetRuneId(newRuneId);
        runeImg.gameObject.SetActive(true);

        animator = GetComponent<Animator>();
    }

    public void Resume(int newRuneId)
    {
        SetRuneId(newRuneId);
        over.gameObject.SetActive(false);
        if (runeData != null)
        {
            // WaitLinked is true for a linked rune whose linked rune is not yet translated. State
            // receives the enum's integer value.
            animator.SetBool("WaitLinked", runeData.GetDefinition().isLinkedRune && !runeData.GetLinkedRune().IsTranslated());
            animator.SetInteger("State", (int)runeData.GetState());
        }
        isOver = false;
    }

    private void SetRuneId(int newRuneId)
    {
        runeId = newRuneId;
        // When no rune data exists for the id, the previous sprite stays on runeImg.
        runeData = language.GetRuneData(runeId);
        if (runeData != null)
            runeImg.sprite = runeData.GetLargeRune();
    }

    public void Loop()
    {
        LoopRoll();
    }

    public override void CheckClick()
    {
        GameController controller = GameController.GetInstance();
        InputsController inputsController = controller.GetInputsController();
        // Missing, HIDDEN and NEW runes ignore clicks, and a click counts only when the inputs
        // report a UI click.
        if (runeData != null && runeData.GetState() != RuneStateData.HIDDEN && runeData.GetState() != RuneStateData.NEW && inputsController.OnUiClic())
        {
            if (controller.GetCameraController().GetColorEffect().IsTerminal())
            {
                TerminalLinkUI terminalUI = controller.GetUIController().GetTerminalUI().terminalLinkUI;
                if (terminalUI.CanEnterRune())
                    terminalUI.EnterRune(runeData);
            }
            else
            {
                VisiocodeLockUI visiolockUI = controller.GetUIController().GetVisiocodeUI().visiocodeLockUI;
                if (visiolockUI.CanEnterRune())
                    visiolockUI.EnterRune(runeData);
            }
        }
    }

    public override bool IsDisplayed()
    {
        GameController controller = GameController.GetInstance();
        if (runeData != null)
        {
            // With a keyboard controller, HIDDEN runes are not displayed. Other controllers
            // display them. Nothing is displayed while the annotation UI is open.
            if (controller.GetInputsController().GetControllerType() != InputsController.ControllerType.KEYBOARD || runeData.GetState() != RuneStateData.HIDDEN)
            {
                return !controller.GetUIController().annotationUI.IsOpen();
            }
        }
        return false;
    }

    /// <summary>
    /// BUTTON when the current target can take a rune, MOVE otherwise; it uses the same terminal or
    /// visiocode split as CheckClick.
    /// </summary>
    public override InteractiveCursorType GetCursorType()
    {
        GameController controller = GameController.GetInstance();
        bool canEnterRune;
        if (controller.GetCameraController().GetColorEffect().IsTerminal())
        {
            canEnterRune = controller.GetUIController().GetTerminalUI().terminalLinkUI.CanEnterRune();
        }
        else
        {
            canEnterRune = controller.GetUIController().GetVisiocodeUI().visiocodeLockUI.CanEnterRune();
        }
        if (canEnterRune) return InteractiveCursorType.BUTTON;
        return InteractiveCursorType.MOVE;
    }

    public int[] GetRunes()
    {
        return new int[] { runeId };
    }

    /// <summary>
    /// Reached through the rune tip, which GetRuneTip hands out only when runeData is set.
    /// </summary>
    public string GetTranslation(I18nType type)
    {
        return runeData.GetTranslation(type);
    }

    public RuneStateData GetState()
    {
        if (runeData == null) return RuneStateData.UNKNOWN;
        return runeData.GetState();
    }

    public LanguageData GetLanguage()
    {
        return language;
    }

    public LanguageType GetLanguageType()
    {
        return language.GetLanguageType();
    }

    public Vector3 GetPosition()
    {
        // Offset of 7 units at a screen height of 1080, scaled linearly with height: at 2160 it is
        // 14 units up.
        return transform.position + Vector3.up * 7 * Screen.height / 1080.0f;
    }

    public override AbstractRuneTip GetRuneTip()
    {
        if (runeData != null && runeData.GetState() != RuneStateData.HIDDEN && runeData.GetState() != RuneStateData.NEW)
            return this;
        return null;
    }

    public override bool CanOver()
    {
        return true;
    }

    public override bool ForceCusorOn()
    {
        return false;
    }

    public override string GetOverSoundEvent()
    {
        return "Play_runes_hover";
    }

    public bool IsKeyRune()
    {
        return true;
    }

    public SpeechLine GetSpeechLine()
    {
        return null;
    }

    public override bool DisplayToolTip()
    {
        return false;
    }
}
