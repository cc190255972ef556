/*
 * Shows the runes of one speech line as a row of images. The template image is the first slot, and
 * copies are made under the same parent when a line has more runes; unused slots are hidden rather
 * than destroyed. Show also forces a layout rebuild and hands the line to its BulleTradUI, and
 * Activate and Desactivate pass straight to it. Init must run before Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BulleUI : MonoBehaviour
{
    public Image runeTemplate;
    public RectTransform layoutRect;
    public BulleTradUI trad;

    private List<Image> runeImgs;

    public void Init()
    {
        runeImgs = new List<Image>();
        // The template itself is the first slot of the pool, and the bubble starts hidden.
        runeImgs.Add(runeTemplate);
        gameObject.SetActive(false);
    }

    // Affiche les runes de la ligne lineId : elles sont alors découvertes
    public void Show(SpeechLine[] lines, int lineId, PNJ pnj, HumanoidAnimator pnjAnimator, JournalPnjRappelType rappelType)
    {
        SpeechLine line = lines[lineId];
        LanguageData languageData = GameController.GetInstance().GetLanguageController().GetLanguageData(line.language);
        languageData.AddRunes(line);
        gameObject.SetActive(true);

        // The pool only grows. A 5-rune line after a 3-slot pool adds 2 copies under the
        // template's parent, and a later 2-rune line hides slots 2 to 4.
        while (runeImgs.Count < line.runes.Length)
            runeImgs.Add(Instantiate(runeTemplate, runeTemplate.transform.parent));

        for (int i = 0; i < runeImgs.Count; i++)
        {
            runeImgs[i].gameObject.SetActive(i < line.runes.Length);
            if (i < line.runes.Length)
                runeImgs[i].sprite = languageData.GetRuneData(line.runes[i]).GetSmallRune();
        }
        // The layout is rebuilt now so the bubble has its size in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutRect);

        // The BulleTradUI gets the last index of the lines as its maximum and this bubble's
        // transform as its anchor.
        trad.Init(lines, lineId, lines.Length - 1, pnj, pnjAnimator, rappelType, transform);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        trad.Activate();
    }

    public void Desactivate()
    {
        trad.Desactivate();
    }

    public void LateLoop(bool hasResolutionChanged)
    {
        // Only a visible bubble is rebuilt after a resolution change.
        if (hasResolutionChanged && gameObject.activeSelf)
            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutRect);
    }
}
