/*
 * Stores per-language strings for one text key and applies the chosen one to a Unity Text
 * component. I18nEntry resolves a string by first asking COSML.I18n for the current language and
 * key, then falling back to its own per-language fields; SetTranslation writes those fields.
 * I18nText picks which entry to use by platform, substitutes $n placeholders and can uppercase the
 * result. It then sets line spacing, a font from FontDefinition and a font size for the language.
 * Init must run before Translate or SetParams, since it caches the Text component and its starting
 * size and spacing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one key and one string per supported language; English and any I18nType without a field of
/// its own share englishTranslation.
/// </summary>
[Serializable]
public class I18nEntry
{
    public string key;
    public string frenchTranslation;
    public string englishTranslation;
    public string spanishEuropeanTranslation;
    public string spanishLatinAmericanTranslation;
    public string portugueseTranslation;
    public string germanTranslation;
    public string italianTranslation;
    public string chineseSimplifiedTranslation;
    public string chineseTraditionalTranslation;
    public string japaneseTranslation;
    public string koreanTranslation;
    public string russianTranslation;
    public string czeshTranslation;
    public string polishTranslation;
    /// <summary>
    /// Format arguments handed to COSML.I18n.TryFormat; the constructor leaves this null.
    /// </summary>
    public object[] args;

    /// <summary>
    /// Starts every string field empty, so GetTranslation returns "" rather than null for unset
    /// languages, which Translate and SetParams then call Replace on.
    /// </summary>
    public I18nEntry()
    {
        key = "";
        frenchTranslation = "";
        englishTranslation = "";
        spanishEuropeanTranslation = "";
        spanishLatinAmericanTranslation = "";
        portugueseTranslation = "";
        germanTranslation = "";
        italianTranslation = "";
        chineseSimplifiedTranslation = "";
        chineseTraditionalTranslation = "";
        japaneseTranslation = "";
        koreanTranslation = "";
        russianTranslation = "";
        czeshTranslation = "";
        polishTranslation = "";
    }

    /// <summary>
    /// The type argument only matters on the fallback path, because the override lookup uses
    /// COSML.I18n.CurrentLang instead. Example: if CurrentLang is set and its table has this key,
    /// the formatted override wins even when type is FRENCH; otherwise frenchTranslation is
    /// returned.
    /// </summary>
    public string GetTranslation(I18nType type)
    {
        string lang = COSML.I18n.CurrentLang;

        // lang is tested for null before it is used as a dictionary key, and the language table is
        // checked before the key is looked up in it.
        return lang != null && COSML.I18n.Translations.ContainsKey(lang) && COSML.I18n.Translations[lang].ContainsKey(key)
            ? COSML.I18n.TryFormat(lang, key, args)
            : orig_GetTranslation(type);
    }

    /// <summary>
    /// Stores translation in the field for type after turning each "&lt;br&gt;" into a newline, and
    /// reports whether the stored value changed; translation must not be null. Example:
    /// "A&lt;br&gt;B" for GERMAN sets germanTranslation to "A\nB" and returns true, and the same
    /// call again returns false.
    /// </summary>
    public bool SetTranslation(I18nType type, string translation)
    {
        string newTranslation = translation.Replace("<br>", "\n");

        switch (type)
        {
            case I18nType.FRENCH:
                if (!newTranslation.Equals(frenchTranslation))
                {
                    frenchTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.SPANISH_EUROPEAN:
                if (!newTranslation.Equals(spanishEuropeanTranslation))
                {
                    spanishEuropeanTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.SPANISH_LATIN_AMERICAN:
                if (!newTranslation.Equals(spanishLatinAmericanTranslation))
                {
                    spanishLatinAmericanTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.PORTUGUESE:
                if (!newTranslation.Equals(portugueseTranslation))
                {
                    portugueseTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.GERMAN:
                if (!newTranslation.Equals(germanTranslation))
                {
                    germanTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.ITALIAN:
                if (!newTranslation.Equals(italianTranslation))
                {
                    italianTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.CHINESE_SIMPLIFIED:
                if (!newTranslation.Equals(chineseSimplifiedTranslation))
                {
                    chineseSimplifiedTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.CHINESE_TRADITIONAL:
                if (!newTranslation.Equals(chineseTraditionalTranslation))
                {
                    chineseTraditionalTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.JAPANESE:
                if (!newTranslation.Equals(japaneseTranslation))
                {
                    japaneseTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.KOREAN:
                if (!newTranslation.Equals(koreanTranslation))
                {
                    koreanTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.RUSSIAN:
                if (!newTranslation.Equals(russianTranslation))
                {
                    russianTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.CZESH:
                if (!newTranslation.Equals(czeshTranslation))
                {
                    czeshTranslation = newTranslation;
                    return true;
                }
                break;
            case I18nType.POLISH:
                if (!newTranslation.Equals(polishTranslation))
                {
                    polishTranslation = newTranslation;
                    return true;
                }
                break;
            // ENGLISH and any type without its own case land here, matching the default in
            // orig_GetTranslation.
            default:
                if (!newTranslation.Equals(englishTranslation))
                {
                    englishTranslation = newTranslation;
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Plain field lookup by type with no override; its case list mirrors SetTranslation.
    /// </summary>
    public string orig_GetTranslation(I18nType type)
    {
        switch (type)
        {
            case I18nType.FRENCH:
                return frenchTranslation;
            case I18nType.SPANISH_EUROPEAN:
                return spanishEuropeanTranslation;
            case I18nType.SPANISH_LATIN_AMERICAN:
                return spanishLatinAmericanTranslation;
            case I18nType.PORTUGUESE:
                return portugueseTranslation;
            case I18nType.GERMAN:
                return germanTranslation;
            case I18nType.ITALIAN:
                return italianTranslation;
            case I18nType.CHINESE_SIMPLIFIED:
                return chineseSimplifiedTranslation;
            case I18nType.CHINESE_TRADITIONAL:
                return chineseTraditionalTranslation;
            case I18nType.JAPANESE:
                return japaneseTranslation;
            case I18nType.KOREAN:
                return koreanTranslation;
            case I18nType.RUSSIAN:
                return russianTranslation;
            case I18nType.CZESH:
                return czeshTranslation;
            case I18nType.POLISH:
                return polishTranslation;
            default:
                return englishTranslation;
        }
    }
}

/// <summary>
/// Component that writes the resolved string into the Text component on the same GameObject.
/// </summary>
public class I18nText : MonoBehaviour
{
    public I18nEntry i18n;
    /// <summary>
    /// When set and consoleAlt18n has at least two entries, GetI18NEntry uses index 0 for SWITCH
    /// and index 1 for PS, and altVersionForPC decides which of them a PC build uses.
    /// </summary>
    public bool hasConsoleAltI18n;
    public I18nPlateformType altVersionForPC;
    public I18nEntry[] consoleAlt18n;
    public bool forceUpper;
    /// <summary>
    /// Font size used for Chinese, Japanese and Korean; every other language gets the size read in
    /// Init.
    /// </summary>
    public int asiaticSize;
    public FontDefinition fontDefinition;
    /// <summary>
    /// Values for the $1, $2, ... placeholders, in order, applied by Translate.
    /// </summary>
    public string[] paramStrings;

    /// <summary>
    /// Cached in Init from the Text component, so Translate can return to the original spacing and
    /// size after showing an Asian or Russian layout.
    /// </summary>
    private float initialLineSpacing;
    private Text text;
    private int initialSize;

    /// <summary>
    /// Must run once before Translate or SetParams, because text is only assigned here; it also
    /// fixes initialSize and initialLineSpacing at the values the Text has at that moment.
    /// </summary>
    public void Init(I18nType type, I18nPlateformType i18nPlateformType)
    {
        text = GetComponent<Text>();
        initialSize = text.fontSize;
        initialLineSpacing = text.lineSpacing;
        Translate(type, i18nPlateformType);
    }

    public void Translate(I18nType type, I18nPlateformType i18nPlateformType)
    {
        string str = GetI18NEntry(i18nPlateformType).GetTranslation(type);

        if (paramStrings != null)
        {
            // Placeholder number i+1 gets paramStrings[i]. Example: with paramStrings {"3","red"},
            // "Take $1 $2" becomes "Take 3 red".
            for (int i = 0; i < paramStrings.Length; i++)
            {
                str = str.Replace("$" + (i + 1).ToString(), paramStrings[i]);
            }
        }

        // Uppercasing happens after substitution, so parameter values are uppercased too.
        if (forceUpper)
        {
            text.text = str.ToUpper();
        }
        else
        {
            text.text = str;
        }
        // Spacing, font and size are set from the language on every call, so switching back to a
        // Latin language restores the cached values.
        text.lineSpacing = GetSpacing(type, initialLineSpacing);
        text.font = fontDefinition.GetFont(type);

        switch (type)
        {
            case I18nType.CHINESE_SIMPLIFIED:
            case I18nType.CHINESE_TRADITIONAL:
            case I18nType.JAPANESE:
            case I18nType.KOREAN:
                text.fontSize = asiaticSize;
                break;
            default:
                text.fontSize = initialSize;
                break;
        }
    }

    /// <summary>
    /// Gives 1 for Japanese and 1.2 for Chinese, Korean and Russian, ignoring initialSpacing for
    /// those; any other language keeps the caller's value.
    /// </summary>
    public static float GetSpacing(I18nType i18n, float initialSpacing)
    {
        switch (i18n)
        {
            case I18nType.JAPANESE:
                return 1f;
            case I18nType.CHINESE_SIMPLIFIED:
            case I18nType.CHINESE_TRADITIONAL:
            case I18nType.KOREAN:
            case I18nType.RUSSIAN:
                return 1.2f;
            default:
                return initialSpacing;
        }
    }

    /// <summary>
    /// Same language grouping as GetSpacing, with the smaller values 0.7 and 0.9.
    /// </summary>
    public static float GetLowSpacing(I18nType i18n, float initialSpacing)
    {
        switch (i18n)
        {
            case I18nType.JAPANESE:
                return 0.7f;
            case I18nType.CHINESE_SIMPLIFIED:
            case I18nType.CHINESE_TRADITIONAL:
            case I18nType.KOREAN:
            case I18nType.RUSSIAN:
                return 0.9f;
            default:
                return initialSpacing;
        }
    }

    /// <summary>
    /// Replaces only $1, and does so after uppercasing, so value keeps its own case even when
    /// forceUpper is set; unlike Translate it leaves font, size and spacing unchanged.
    /// </summary>
    public void SetParams(I18nType type, string value, I18nPlateformType i18nPlateformType)
    {
        if (forceUpper)
        {
            text.text = GetI18NEntry(i18nPlateformType).GetTranslation(type).ToUpper().Replace("$1", value);
        }
        else
        {
            text.text = GetI18NEntry(i18nPlateformType).GetTranslation(type).Replace("$1", value);
        }
    }
    
    /// <summary>
    /// Example: with alternates enabled, a PC call where altVersionForPC is PS returns
    /// consoleAlt18n[1], and SWITCH returns [0]; any other platform, or fewer than two alternates,
    /// returns i18n.
    /// </summary>
    public I18nEntry GetI18NEntry(I18nPlateformType i18nPlateformType)
    {
        if (hasConsoleAltI18n && consoleAlt18n.Length >= 2)
        {
            I18nPlateformType plateformType = i18nPlateformType == I18nPlateformType.PC ? altVersionForPC : i18nPlateformType;
            switch (plateformType)
            {
                case I18nPlateformType.SWITCH:
                    return consoleAlt18n[0];
                case I18nPlateformType.PS:
                    return consoleAlt18n[1];
            }
        }
        return i18n;
    }

    public Text GetText()
    {
        return text;
    }
}
