/*
 * Displays one terminal speech line as two rows of rune widgets: a white row showing rune
 * definitions and a black row of slots the player fills in. Resume decides from the speaker's side
 * which language feeds each row, grows the template-based pools when needed and hides the surplus
 * entries, then rebuilds the layouts and hands every line to the translation bubble. EnterRune
 * writes runes into successive displayed black slots through cursorPosition. When no displayed
 * slot remains, it checks the slots and fires the validator animator, and input stays locked until
 * OnValidEnd or OnUnvalidEnd clears onAnimation. Init must run before Resume because it seeds both
 * pools.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BulleTradUI;

public class TerminalBulleUI : MonoBehaviour
{
    public TerminalWhiteRuneUI whiteRuneTemplate;
    public TerminalBlackRuneUI blackRuneTemplate;
    public RectTransform whiteRuneLayoutRect;
    public RectTransform whiteLayoutRect;
    public RectTransform blackBlackLayoutRect;
    public RectTransform blackLayoutRect;
    public RectTransform layoutRect;
    public Image pointe;
    public Image trait;
    public Image leftBarde;
    public Image rightBarde;
    public BulleTradUI trad;
    public Animator validateurAnimator;
    public Image validateurImg;

    /// <summary>
    /// Pools of rune widgets whose entry 0 is the template itself; entries are reused from line to
    /// line and never destroyed, so a shorter line only hides the tail.
    /// </summary>
    private List<TerminalWhiteRuneUI> whiteRunes;
    private List<TerminalBlackRuneUI> blackRunes;

    /// <summary>
    /// Index in blackRunes of the next slot EnterRune fills; Resume and OnUnvalidEnd reset it to 0.
    /// </summary>
    private int cursorPosition;
    /// <summary>
    /// True while a validator animation plays; EnterRune ignores all input until a callback clears
    /// it.
    /// </summary>
    private bool onAnimation;

    /// <summary>
    /// The templates become the first pool entries, so Resume only clones when a line needs more
    /// widgets than are already pooled. The bubble ends inactive.
    /// </summary>
    public void Init()
    {
        whiteRuneTemplate.Init();
        whiteRunes = new List<TerminalWhiteRuneUI>();
        whiteRunes.Add(whiteRuneTemplate);

        blackRuneTemplate.Init();
        blackRunes = new List<TerminalBlackRuneUI>();
        blackRunes.Add(blackRuneTemplate);

        cursorPosition = 0;
        onAnimation = false;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false and hides itself when the speaker's side differs from alignOnRight, so only
    /// the bubble whose side matches the speaker shows the line.
    /// </summary>
    public bool Resume(TerminalDefinition terminalDefinition, int lineId, bool alignOnRight, bool displayPointe, bool isOver, bool isValided, int lineMax)
    {
        TerminalDefinition.TerminalSpeech terminalSpeech = terminalDefinition.speechs[lineId];
        if (terminalSpeech.rightSpeaking == alignOnRight)
        {
            LanguageController languageController = GameController.GetInstance().GetLanguageController();
            int j = 0;
            LanguageData langageWhite, langageBlack;
            int[] whiteRunesID, blackRunesID;
            // Right-aligned: the white row gets language B and runesB, and the black row gets
            // language A and runesA. Left-aligned swaps both pairs.
            if (alignOnRight)
            {
                langageWhite = languageController.GetLanguageData(terminalDefinition.languageB);
                langageBlack = languageController.GetLanguageData(terminalDefinition.languageA);
                whiteRunesID = terminalSpeech.runesB;
                blackRunesID = terminalSpeech.runesA;
            }
            else
            {
                langageWhite = languageController.GetLanguageData(terminalDefinition.languageA);
                langageBlack = languageController.GetLanguageData(terminalDefinition.languageB);
                whiteRunesID = terminalSpeech.runesA;
                blackRunesID = terminalSpeech.runesB;
            }

            // Both barde images follow only the white row's language type.
            leftBarde.gameObject.SetActive(langageWhite.GetLanguageType() == LanguageType.BARDES);
            rightBarde.gameObject.SetActive(langageWhite.GetLanguageType() == LanguageType.BARDES);

            gameObject.SetActive(true);

            // The pool only grows, and clones share the template's parent. Example: 3 pooled and 5
            // ids give 2 new clones.
            while (whiteRunes.Count < whiteRunesID.Length)
            {
                TerminalWhiteRuneUI newWhiteRuneUI = Instantiate(whiteRuneTemplate, whiteRuneTemplate.transform.parent);
                newWhiteRuneUI.Init();
                whiteRunes.Add(newWhiteRuneUI);
            }

            // j is the pool position; entries at or past the id count are hidden rather than
            // removed.
            foreach (TerminalWhiteRuneUI w in whiteRunes)
            {
                if (j < whiteRunesID.Length)
                    w.Show(langageWhite.GetRuneData(whiteRunesID[j]).GetDefinition());
                else
                    w.Hide();
                j++;
            }

            while (blackRunes.Count < blackRunesID.Length)
            {
                TerminalBlackRuneUI newblackRuneUI = Instantiate(blackRuneTemplate, blackRuneTemplate.transform.parent);
                newblackRuneUI.Init();
                blackRunes.Add(newblackRuneUI);
            }

            j = 0;
            foreach (TerminalBlackRuneUI b in blackRunes)
            {
                // The second argument is true for the last slot when left-aligned and for slot 0
                // when right-aligned; the last argument is true only for slot 0. Example: 4 ids
                // left-aligned sets the second argument at j = 3.
                if (j < blackRunesID.Length)
                    b.Show(langageBlack.GetRuneData(blackRunesID[j]), (!alignOnRight && j == blackRunesID.Length - 1) || (alignOnRight && j == 0), isOver, isValided, j == 0);
                else
                    b.Hide();
                j++;
            }
            
            pointe.gameObject.SetActive(displayPointe);

            // Layouts are forced to rebuild now, in this order, so their sizes are current in this
            // frame before trad is set up against pointe's transform.
            LayoutRebuilder.ForceRebuildLayoutImmediate(whiteRuneLayoutRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(whiteLayoutRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(blackBlackLayoutRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(blackLayoutRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutRect);

            // trad receives every speech line, the current index and lineMax.
            trad.InitTerminal(terminalDefinition.GetSpeechLines(), lineId, lineMax, pointe.transform);
            
            validateurAnimator.gameObject.SetActive(isOver);

            // Input state restarts for each newly shown line.
            cursorPosition = 0;
            onAnimation = false;

            return true;
        }
        else
        {
            Hide();
            return false;
        }
    }

    /// <summary>
    /// Clearing onAnimation here means a later Resume never waits on an animation callback that was
    /// cut off by hiding.
    /// </summary>
    public void Hide()
    {
        trad.Desactivate();
        validateurAnimator.gameObject.SetActive(false);
        onAnimation = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// While the validator is visible, each black rune takes validateurImg's current color on every
    /// call, so the runes track any change to that image.
    /// </summary>
    public void LateLoop()
    {
        if (validateurAnimator.gameObject.activeSelf)
        {
            foreach (TerminalBlackRuneUI b in blackRunes)
            {
                b.ChangeValidateurColor(validateurImg.color);
            }
        }
    }

    public void EnterRune(RuneData runeData)
    {
        if (!onAnimation)
        {
            // Local array shadows the field of the same name.
            TerminalBlackRuneUI[] blackRunes = this.blackRunes.ToArray();
            // Writes only into a displayed slot at the cursor, so the hidden tail of the pool acts
            // as the end of the row.
            if (cursorPosition < blackRunes.Length && blackRunes[cursorPosition].IsDisplayed())
            {
                blackRunes[cursorPosition].SetRune(runeData);
                cursorPosition++;
            }

            // If another displayed slot follows, it is selected with a snap sound. Otherwise the
            // row counts as complete and is validated. Example: with 3 displayed slots, the third
            // rune moves the cursor to 3, which is hidden or past the end.
            if (cursorPosition < blackRunes.Length && blackRunes[cursorPosition].IsDisplayed())
            {
                GameController.GetInstance().PlayGlobalSound("Play_runes_snap");
                blackRunes[cursorPosition].Select();
            }
            else
            {
                bool ok = true;
                // IsValid is checked on every pooled slot, hidden ones included, and the first
                // failure decides the result.
                foreach (TerminalBlackRuneUI b in blackRunes)
                {
                    if (!b.IsValid())
                    {
                        ok = false;
                        break;
                    }
                }

                if (ok)
                {
                    GameController.GetInstance().PlayGlobalSound("Play_runes_glow");
                    validateurAnimator.SetTrigger("Valid");
                }
                else
                {
                    GameController.GetInstance().PlayGlobalSound("Play_runes_incorrect");
                    validateurAnimator.SetTrigger("Unvalid");
                }
                // Input stays locked until OnValidEnd or OnUnvalidEnd is called.
                onAnimation = true;
            }
        }
    }

    /// <summary>
    /// Only clears the lock; the cursor and the filled slots are left as they are.
    /// </summary>
    public void OnValidEnd()
    {
        onAnimation = false;
    }

    /// <summary>
    /// Restarts entry after a failed check: the cursor returns to 0, the first displayed slot is
    /// selected and every other displayed slot is cleaned. Hidden slots are untouched.
    /// </summary>
    public void OnUnvalidEnd()
    {
        bool first = true;
        onAnimation = false;
        cursorPosition = 0;
        foreach (TerminalBlackRuneUI b in blackRunes)
        {
            if (b.IsDisplayed())
            {
                if (first)
                {
                    b.Select();
                    first = false;
                }
                else
                {
                    b.Clean();
                }
            }
        }
    }

    public bool IsOnAnimation()
    {
        return onAnimation;
    }

    /// <summary>
    /// Returns the live pool list, hidden entries included.
    /// </summary>
    public List<TerminalBlackRuneUI> GetRunes()
    {
        return blackRunes;
    }
}
