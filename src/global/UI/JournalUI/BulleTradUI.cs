/*
 * Makes one speech line selectable: Init stores the line array, the current index and the context
 * later handed to the journal. The element reacts only while it is activated and enabled. Hovering
 * it, from the pointer, from OnOver or from a pad selection through TryEnterUI, plays a sound,
 * shows the rune tooltip and registers the element with the inputs controller; AutoExit removes
 * the tooltip and the registration. A journal-open click opens the journal on this conversation
 * when the journal is closed. As a pad interactive it gives no spot, receiver, pad cursor or radar
 * entry, so the pad treats it only as a UI.
 */
using UnityEngine;

public class BulleTradUI : PointableUI, OverableUI, AbstractRuneTip, AbstractPadInteractive
{
    private SpeechLine[] lines;
    private int lineId;
    /// <summary>
    /// Maximum passed to the journal with the lines; BulleUI sets it to the last index of the
    /// array.
    /// </summary>
    private int lineMax;
    private PNJ pnj;
    private HumanoidAnimator pnjAnimator;
    private JournalPnjRappelType rappelType;
    private Transform anchor;
    /// <summary>
    /// The element reacts to hover and counts as usable only while this is set and the object is
    /// active and enabled.
    /// </summary>
    private bool isActive;

    public void Init(SpeechLine[] newLines, int newLineId, int newLineMax, PNJ newPnj, HumanoidAnimator newPnjAnimator, JournalPnjRappelType newRappelType, Transform newAnchor)
    {
        lines = newLines;
        lineId = newLineId;
        lineMax = newLineMax;
        pnj = newPnj;
        pnjAnimator = newPnjAnimator;
        rappelType = newRappelType;
        anchor = newAnchor;
    }

    public void InitTerminal(SpeechLine[] newLines, int newLineId, int newLineMax, Transform pointe)
    {
        Init(newLines, newLineId, newLineMax, null, null, JournalPnjRappelType.PNJ, pointe);
        // The line's runes are added to its language data, and the element is active at once, with
        // no PNJ or animator.
        GetLanguage().AddRunes(GetSpeechLine());
        Activate();
    }

    public void Activate()
    {
        isActive = true;
    }

    public void Desactivate()
    {
        // Exits only when the element was active, so repeated calls do not exit twice.
        if (isActive)
        {
            isActive = false;
            AutoExit(true);
        }
    }

    // Ouvre le journal avec cette conversation en rappel
    public void ForceOpenJournal()
    {
        GameController.GetInstance().GetJournal().OpenJournal(lines, lineId, lineMax, pnj, pnj == null, pnjAnimator, rappelType);
    }

    public OverableUI TryEnterUI(bool onSelect)
    {
        // The select flag is not used. The element returns itself even when hidden, and in that
        // case entering does nothing.
        OnPointerEnter();
        return this;
    }

    public override void OnPointerEnter()
    {
        // The hover sound, rune tooltip and input focus happen only while the element is
        // displayed.
        if (IsDisplayed())
        {
            GameController gameController = GameController.GetInstance();
            gameController.PlayGlobalSound("Play_world_rune_hover", true);
            gameController.GetUIController().toolTipUI.EnterRune(this);
            gameController.GetInputsController().EnterUI(this);
        }
    }

    public bool AutoExit(bool forceExit)
    {
        // Removes the tooltip and input focus whatever forceExit is, and always reports the exit
        // as done.
        GameController gameController = GameController.GetInstance();
        gameController.GetUIController().toolTipUI.ExitRune(this);
        gameController.GetInputsController().ExitUI(this);
        return true;
    }

    public void CheckClick()
    {
        if (GameController.GetInstance().GetInputsController().OnOpenJournalClic())
            TryOpenJournal();
    }

    public bool TryOpenJournal()
    {
        GameController gameController = GameController.GetInstance();
        // Refused unless the journal is fully closed. On success the sound plays, the journal
        // opens on this line, and then the hover is exited.
        if (!gameController.GetJournal().IsClosed())
            return false;
        gameController.PlayGlobalSound("Play_journal_open", false);
        ForceOpenJournal();
        AutoExit(true);
        return true;
    }

    public void OnOver()
    {
        OnPointerEnter();
    }

    public bool IsDisplayed()
    {
        return isActive && isActiveAndEnabled;
    }

    public InteractiveCursorType GetCursorType()
    {
        // The runes cursor shows only while the journal is closed.
        return GameController.GetInstance().GetJournal().IsClosed() ? InteractiveCursorType.RUNES : InteractiveCursorType.MOVE;
    }

    public override bool ForceCusorOn()
    {
        return false;
    }

    public override bool DisplayToolTip()
    {
        return true;
    }

    public int[] GetRunes()
    {
        // The rune, translation, language and line getters all read lines[lineId], so Init must
        // come first and lineId must be a valid index into the array.
        return lines[lineId].runes;
    }

    public string GetTranslation(I18nType type)
    {
        return lines[lineId].i18n.GetTranslation(type);
    }

    public LanguageData GetLanguage()
    {
        return GameController.GetInstance().GetLanguageController().GetLanguageData(GetLanguageType());
    }

    public LanguageType GetLanguageType()
    {
        return lines[lineId].language;
    }

    public Vector3 GetPosition()
    {
        return anchor.position;
    }

    public SpeechLine GetSpeechLine()
    {
        return lines[lineId];
    }

    public bool IsKeyRune()
    {
        return false;
    }

    public bool CanBeUsedByPlayer()
    {
        return IsDisplayed();
    }

    public Vector3 GetCursorScreenPosition(Camera camera)
    {
        return GetPosition();
    }

    public bool InRadar()
    {
        return false;
    }

    public bool IsNear(Vector3 playerPosition, Vector3 playerDirection)
    {
        return false;
    }

    public bool IsRadarNew()
    {
        return false;
    }

    public bool DisplayCursor()
    {
        return false;
    }

    public Vector3 GetCursorWorldPosition()
    {
        return transform.position;
    }

    public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover)
    {
        priority = int.MaxValue;
        return -1f;
    }

    public ItemReceiver GetItemReceiver()
    {
        return null;
    }

    public AbstractSpot GetNewSpot(HumanoidMove humanoid)
    {
        return null;
    }

    public bool IsActivate()
    {
        return IsDisplayed();
    }

    public bool SkipSeenTest()
    {
        return true;
    }
}
