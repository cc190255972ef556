/*
 * Asset mapping each language to a font: Chinese, Japanese, Korean and Russian each have their own
 * slot, and every other language uses latinFont.
 */
using UnityEngine;

public class FontDefinition : ScriptableObject
{
    public Font latinFont;
    public Font chineseSimplifiedFont;
    public Font chineseTraditionalFont;
    public Font japaneseFont;
    public Font koreanFont;
    public Font russianFont;

    /// <summary>
    /// Types not listed, including every European language other than Russian, fall through to
    /// latinFont.
    /// </summary>
    public Font GetFont(I18nType i18n)
    {
        switch (i18n)
        {
            case I18nType.CHINESE_SIMPLIFIED:
                return chineseSimplifiedFont;
            case I18nType.CHINESE_TRADITIONAL:
                return chineseTraditionalFont;
            case I18nType.JAPANESE:
                return japaneseFont;
            case I18nType.KOREAN:
                return koreanFont;
            case I18nType.RUSSIAN:
                return russianFont;
            default:
                return latinFont;
        }
    }
}
