/*
 * Source of a rune tooltip: runes, translation, language, screen position and speech line.
 */
using UnityEngine;

public interface AbstractRuneTip
{
    int[] GetRunes();
    string GetTranslation(I18nType type);
    LanguageData GetLanguage();
    LanguageType GetLanguageType();
    Vector3 GetPosition();
    SpeechLine GetSpeechLine();
    bool IsKeyRune();
    bool IsDisplayed();
    int GetInstanceId();
}
