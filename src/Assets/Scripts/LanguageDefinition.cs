using UnityEngine;

public class LanguageDefinition : ScriptableObject
{
    public string i18nPrefix;
    public int nbRunes;
    public RuneDefinition[] runes;
    
    /// <summary>
    /// Resizes runes to nbRunes, keeping existing entries and filling new ones with empty
    /// definitions. Returns true only when the array was replaced. A negative nbRunes throws.
    /// </summary>
    public bool CheckLanguage()
    {
        bool restult = false;

        //Unity doesn't support Array of unlimited size, so we need to adjust the array manualy
        //to fit with the nb runes parameter.
        if (runes == null || runes.Length != nbRunes)
        {
            RuneDefinition[] newArray = new RuneDefinition[nbRunes];
            for (int i = 0; i < nbRunes; i++)
            {
                if (runes != null && i < runes.Length)
                {
                    newArray[i] = runes[i];
                }
                else
                {
                    newArray[i] = new RuneDefinition();
                }
            }
            runes = newArray;
            restult = true;
        }

        return restult;
    }

    /// <summary>
    /// Expects runes to hold at least nbRunes entries, so call CheckLanguage first.
    /// </summary>
    public string[] GetRuneNames(I18nType i18n)
    {
        string[] names = new string[nbRunes];
        for (int i = 0; i < nbRunes; i++)
        {
            names[i] = runes[i].runeI18n.GetTranslation(i18n);
        }
        return names;
    }
}
