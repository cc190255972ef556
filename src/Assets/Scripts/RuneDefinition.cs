/*
 * Designer data for one rune: a text entry, three sprites and an optional link to a rune given by
 * language type and index.
 */
using System;
using UnityEngine;

[Serializable]
public class RuneDefinition
{
    public I18nEntry runeI18n;
    public Sprite smallRune;
    public Sprite largeRune;
    public Sprite assignatedRune;

    public bool isLinkedRune;
    public LanguageType linkedLanguageType;
    public int linkedRuneId;
}
