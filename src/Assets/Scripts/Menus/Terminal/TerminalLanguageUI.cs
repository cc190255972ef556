/*
 * One language's grid of TerminalKeyUI keys. Init and Show bind keys to rune ids from the
 * language's rune order. GetBrowser builds a hexagonal navigation grid on first use and keeps it.
 */
using UnityEngine;

public class TerminalLanguageUI : MonoBehaviour
{
    public LanguageType language;
    public TerminalKeyUI[] keys;
    public int nbRaw;
    public int nbLine;
    public bool firstRawUp;
    public bool addOnLine2;

    private UIHexaBrowser browser;

    public void Init()
    {
        // Keys beyond the length of the order get rune id 0.
        int[] order = GameController.GetInstance().GetLanguageController().GetLanguageData(language).GetRunesOrder(keys.Length);

        // Active only while the keys initialise, then kept inactive until Show.
        gameObject.SetActive(true);

        for (int i = 0; i < keys.Length; i++)
        {
            if (i < order.Length)
                keys[i].Init(GameController.GetInstance().GetLanguageController().GetLanguageData(language), order[i]);
            else
                keys[i].Init(GameController.GetInstance().GetLanguageController().GetLanguageData(language), 0);
        }

        gameObject.SetActive(false);

        browser = null;
    }

    /// <summary>
    /// Only resets a browser that already exists.
    /// </summary>
    public void OnOpen()
    {
        if (browser != null)
            browser.ResetPosition(0, 0);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The order is fetched again on each Show, so keys follow the current language data.
        int[] order = GameController.GetInstance().GetLanguageController().GetLanguageData(language).GetRunesOrder(keys.Length);
        for (int i = 0; i < keys.Length; i++)
        {
            if (i < order.Length)
                keys[i].Resume(order[i]);
            else
                keys[i].Resume(0);
        }
    }

    public void Loop()
    {
        if (gameObject.activeSelf)
        {
            foreach (TerminalKeyUI key in keys)
            {
                key.Loop();
            }
        }
    }

    public void Hide()
    {
        // Each key gets ForceExit before the object is deactivated.
        foreach (TerminalKeyUI key in keys)
            key.ForceExit();
        gameObject.SetActive(false);
    }

    public AbstractUIBrowser GetBrowser()
    {
        if (browser == null)
        {
            // Fills the grid column by column, with rawNumber as the column and lineNumber as the
            // row. With addOnLine2 there is one extra row: in even columns that cell stays null,
            // the key moves to row 0 of the next column and filling continues at row 1. Example
            // with nbLine 2: k0 and k1 fill column 0, k2 goes to [0][1], k3 and k4 fill rows 1 and
            // 2, and k5 starts column 2.
            OverableUI[][] keysUI = new OverableUI[nbLine + (addOnLine2 ? 1 : 0)][];
            for (int i = 0; i < keysUI.Length; i++)
                keysUI[i] = new OverableUI[nbRaw];
            int lineNumber = 0, rawNumber = 0;
            foreach (TerminalKeyUI key in keys)
            {
                if (addOnLine2 && rawNumber % 2 == 0 && lineNumber == nbLine)
                {
                    keysUI[lineNumber][rawNumber] = null;
                    rawNumber++;
                    keysUI[0][rawNumber] = key;
                    lineNumber = 1;
                }
                else
                {
                    keysUI[lineNumber][rawNumber] = key;
                    lineNumber++;
                    if (lineNumber >= keysUI.Length)
                    {
                        lineNumber = 0;
                        rawNumber++;
                    }
                }
            }

            browser = new UIHexaBrowser(GetInstanceID(), keysUI, false, firstRawUp, false, 0);
            // With a keyboard controller the browser is still built, then QuitBrowser is called.
            if (GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.KEYBOARD)
                browser.QuitBrowser();
        }
        return browser;
    }
}
