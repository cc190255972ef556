/*
 * Asset describing one terminal exchange between two languages: for each speech, rune ids and
 * triggers for both sides, plus loaders whose state tells how far the terminal has progressed.
 * GetSpeechLines flattens the speeches into SpeechLine objects that keep only the speaking side's
 * language and runes.
 */
using System;
using UnityEngine;

public class TerminalDefinition : ScriptableObject
{
    public PortalLoader portal;
    public string linkTriggerName;
    public float solveLinkTime;
    public AbstractInteractiveLoader terminalLoader;
    public AbstractInteractiveLoader endStateLoader;
    public LanguageType languageA;
    public LanguageType languageB;
    public TerminalSpeech[] speechs;
    public string finalTriggerA;
    public string finalTriggerB;
    public bool finalRightSpeaking;

    /// <summary>
    /// Found as soon as the terminal loader's state is above zero.
    /// </summary>
    public bool IsFound()
    {
        return terminalLoader.GetState() > 0;
    }

    /// <summary>
    /// Requires a state strictly greater than the speech count. Example: 4 speeches end at state 5.
    /// </summary>
    public bool IsEnd()
    {
        return endStateLoader.GetState() > speechs.Length;
    }

    public SpeechLine[] GetSpeechLines()
    {
        SpeechLine[] lines = new SpeechLine[speechs.Length];

        for (int i = 0; i < speechs.Length; i++)
        {
            TerminalSpeech speech = speechs[i];
            SpeechLine line = new SpeechLine();
            // rightSpeaking selects side B, otherwise side A. The runes array is assigned by
            // reference, not copied.
            if (speech.rightSpeaking)
            {
                line.language = languageB;
                line.runes = speech.runesB;
            }
            else
            {
                line.language = languageA;
                line.runes = speech.runesA;
            }
            line.i18n = speech.i18n;

            lines[i] = line;
        }

        return lines;
    }

    [Serializable]
    public class TerminalSpeech
    {
        public int[] runesA;
        public string triggerA;
        public int[] runesB;
        public string triggerB;
        public I18nEntry i18n;
        public bool rightSpeaking;
        public bool invertSpeakingOrder;
        public bool showObject;

        /// <summary>
        /// Starts with empty rune arrays and a fresh I18nEntry, so a newly constructed speech has
        /// no null fields.
        /// </summary>
        public TerminalSpeech()
        {
            runesA = new int[0];
            runesB = new int[0];
            i18n = new I18nEntry();
        }
    }
}
