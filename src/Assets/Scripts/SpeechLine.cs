/*
 * One line of speech: the rune indices it uses, its text entry and its language; a line with no
 * runes counts as empty.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeechLine
{
    public int[] runes;
    public I18nEntry i18n;
    public LanguageType language;

    public SpeechLine()
    {
        runes = new int[0];
    }

    public bool IsEmpty()
    {
        return runes == null || runes.Length == 0;
    }
}
