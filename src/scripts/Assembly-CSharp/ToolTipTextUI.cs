/*
 * Tooltip text that uses the annotation font when the text is not translated, else the translation
 * font, for the given I18nType, then applies an alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipTextUI : MonoBehaviour
{
    public Text text;
    public RectTransform textRect;
    public FontDefinition translationFont;
    public FontDefinition annotationFont;

    public void UpdateFont(bool notTranslated, float alpha, I18nType i18n)
    {
        text.font = (notTranslated ? annotationFont : translationFont).GetFont(i18n);
        RefreshAlpha(alpha);
    }

    public void RefreshAlpha(float alpha)
    {
        UIController.ChangeAlpha(text, alpha);
    }
}
