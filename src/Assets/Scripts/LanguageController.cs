/*
 * Owns the progress data of the five languages. Init must run first: it builds one LanguageData
 * per designer definition and the allLanguages array. Load then fills them from the five saved
 * journal strings, resets each language's journal page and opens the tab for the current level.
 * The queries fold over all five languages, and GetSerializedData writes them back in the same
 * fixed order that Load reads, clearing the forced-save flag.
 */
using System.Text;
using UnityEngine;

public class LanguageController : MonoBehaviour
{
    /// <summary>
    /// Total rune count across all languages, used for the achievement thresholds; half of it is 93
    /// with integer division.
    /// </summary>
    public const int NB_RUNES = 186;

    public LanguageDefinition devotLanguage;
    public LanguageDefinition guerrierLanguage;
    public LanguageDefinition bardeLanguage;
    public LanguageDefinition alchimisteLanguage;
    public LanguageDefinition reclusLanguage;

    /// <summary>
    /// State given to every rune whose saved entry is missing or unreadable; it also decides in
    /// LanguageData.Load whether saved pages are read or all pages are opened.
    /// </summary>
    public RuneStateData defaultRuneState = RuneStateData.UNKNOWN;
    
    private LanguageData devotData;
    private LanguageData guerrierData;
    private LanguageData bardeData;
    private LanguageData alchimisteData;
    private LanguageData reclusData;
    private LanguageData[] allLanguages;

    /// <summary>
    /// Lets ForceNeedSave request a save even when no language changed; Init and GetSerializedData
    /// clear it.
    /// </summary>
    private bool forceSave = false;

    public void Init()
    {
        devotData = new LanguageData(devotLanguage, LanguageType.DEVOTS);
        guerrierData = new LanguageData(guerrierLanguage, LanguageType.GUERRIERS);
        bardeData = new LanguageData(bardeLanguage, LanguageType.BARDES);
        alchimisteData = new LanguageData(alchimisteLanguage, LanguageType.ALCHIMISTES);
        reclusData = new LanguageData(reclusLanguage, LanguageType.RECLUS);
        allLanguages = new LanguageData[] { devotData, guerrierData, bardeData, alchimisteData, reclusData };
        forceSave = false;
    }

    public void Load(Journal journal)
    {
        GameController gameController = GameController.GetInstance();

        // Indices 0 to 4 must follow the devot, guerrier, barde, alchimiste, reclus order that
        // GetSerializedData writes.
        string[] journalData = gameController.GetPlaceController().GetGameSave().LoadJournalData();
        
        devotData.Load(journalData[0], defaultRuneState, journal);
        guerrierData.Load(journalData[1], defaultRuneState, journal);
        bardeData.Load(journalData[2], defaultRuneState, journal);
        alchimisteData.Load(journalData[3], defaultRuneState, journal);
        reclusData.Load(journalData[4], defaultRuneState, journal);

        journal.GetJournalLanguageUI(LanguageType.DEVOTS).SelectPage(-1);
        journal.GetJournalLanguageUI(LanguageType.GUERRIERS).SelectPage(-1);
        journal.GetJournalLanguageUI(LanguageType.BARDES).SelectPage(-1);
        journal.GetJournalLanguageUI(LanguageType.ALCHIMISTES).SelectPage(-1);
        journal.GetJournalLanguageUI(LanguageType.RECLUS).SelectPage(-1);

        // The level is clamped so the cast value stays in 0..4; a level of 7 selects value 4.
        journal.SelectOnglet((LanguageType)Mathf.Clamp((int)gameController.GetPlaceController().GetGameSave().GetCurrentPlaceId().level, 0, 4));

        // The tattoo is rebuilt from the loaded data only when a player controller exists.
        if (gameController.GetPlayerController() != null)
        {
            gameController.GetPlayerController().tatoo.InitTatoo();
        }

        if(gameController.GetPlateformController().CanRetryUnlockAchievements())
            RefreshAchievements(true);
    }

    /// <summary>
    /// With onInit true, the first-page and half achievements are granted only when every rune is
    /// validated; the all-runes one depends only on completion. Example: 100 validated runes on
    /// load unlock nothing, while the same count with onInit false unlocks first-page and half,
    /// since 100 &gt;= 93.
    /// </summary>
    public void RefreshAchievements(bool onInit)
    {
        AbstractPlateform plateform = GameController.GetInstance().GetPlateformController();
        int nbTotal = GetNbValidedRunes();
        bool isComplete = nbTotal >= LanguageController.NB_RUNES;
        if (!onInit || isComplete)
        {
            if (nbTotal > 0)
            {
                plateform.UnlockAchievement(AchievementType.PROGRESS_FIRST_PAGE);
            }
            if (nbTotal >= (LanguageController.NB_RUNES / 2))
            {
                plateform.UnlockAchievement(AchievementType.PROGRESS_HALF_RUNES);
            }
        }

        if (isComplete)
        {
            plateform.UnlockAchievement(AchievementType.PROGRESS_ALL_RUNES);
        }
    }

    /// <summary>
    /// Enum values not listed fall through to the devot data.
    /// </summary>
    public LanguageData GetLanguageData(LanguageType type)
    {
        switch (type)
        {
            case LanguageType.GUERRIERS:
                return guerrierData;

            case LanguageType.BARDES:
                return bardeData;

            case LanguageType.ALCHIMISTES:
                return alchimisteData;

            case LanguageType.RECLUS:
                return reclusData;

            default://LanguageType.DEVOTS:
                return devotData;
        }
    }

    /// <summary>
    /// Checks languages in the fixed devot-to-reclus order and also returns DEVOTS when none is
    /// known; HasKnownLanguage tells those two cases apart.
    /// </summary>
    public LanguageType GetFirstKnownLanguage()
    {
        if(devotData.GetState() != LanguageData.LanguageDataState.UNKNOW)
        {
            return LanguageType.DEVOTS;
        }
        if (guerrierData.GetState() != LanguageData.LanguageDataState.UNKNOW)
        {
            return LanguageType.GUERRIERS;
        }
        if (bardeData.GetState() != LanguageData.LanguageDataState.UNKNOW)
        {
            return LanguageType.BARDES;
        }
        if (alchimisteData.GetState() != LanguageData.LanguageDataState.UNKNOW)
        {
            return LanguageType.ALCHIMISTES;
        }
        if (reclusData.GetState() != LanguageData.LanguageDataState.UNKNOW)
        {
            return LanguageType.RECLUS;
        }

        return LanguageType.DEVOTS;
    }

    public bool HasNewRunes()
    {
        return devotData.GetState() == LanguageData.LanguageDataState.NEW
            || guerrierData.GetState() == LanguageData.LanguageDataState.NEW
            || bardeData.GetState() == LanguageData.LanguageDataState.NEW
            || alchimisteData.GetState() == LanguageData.LanguageDataState.NEW
            || reclusData.GetState() == LanguageData.LanguageDataState.NEW;
    }

    public bool HasKnownLanguage()
    {
        return devotData.GetState() != LanguageData.LanguageDataState.UNKNOW
            || guerrierData.GetState() != LanguageData.LanguageDataState.UNKNOW
            || bardeData.GetState() != LanguageData.LanguageDataState.UNKNOW
            || alchimisteData.GetState() != LanguageData.LanguageDataState.UNKNOW
            || reclusData.GetState() != LanguageData.LanguageDataState.UNKNOW;
    }

    /// <summary>
    /// Stops at the second known language instead of counting all five.
    /// </summary>
    public bool HasSeveralLanguages()
    {
        int nbKnown = 0;
        foreach (LanguageData data in allLanguages)
        {
            if(data.GetState() != LanguageData.LanguageDataState.UNKNOW)
            {
                nbKnown++;
            }
            if(nbKnown >= 2)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasAvailablePage()
    {
        return devotData.HasAvailablePage()
            || guerrierData.HasAvailablePage()
            || bardeData.HasAvailablePage()
            || alchimisteData.HasAvailablePage()
            || reclusData.HasAvailablePage();
    }

    public bool HasValidatedRunes()
    {
        return devotData.HasValidatedRunes()
            || guerrierData.HasValidatedRunes()
            || bardeData.HasValidatedRunes()
            || alchimisteData.HasValidatedRunes()
            || reclusData.HasValidatedRunes();
    }

    public bool HasValidatedLinkedRunes()
    {
        return devotData.HasValidatedLinkedRunes()
            || guerrierData.HasValidatedLinkedRunes()
            || bardeData.HasValidatedLinkedRunes()
            || alchimisteData.HasValidatedLinkedRunes()
            || reclusData.HasValidatedLinkedRunes();
    }

    public bool NeedSave()
    {
        return forceSave || devotData.NeedSave() || guerrierData.NeedSave() || bardeData.NeedSave() || alchimisteData.NeedSave() || reclusData.NeedSave();
    }

    public void ForceNeedSave()
    {
        forceSave = true;
    }

    /// <summary>
    /// Joins the five languages with newlines in the order Load expects. Each LanguageData call
    /// clears that language's flag and forceSave is cleared here, so NeedSave is false afterwards.
    /// </summary>
    public string GetSerializedData()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(devotData.GetSerializedData());
        builder.Append("\n");
        builder.Append(guerrierData.GetSerializedData());
        builder.Append("\n");
        builder.Append(bardeData.GetSerializedData());
        builder.Append("\n");
        builder.Append(alchimisteData.GetSerializedData());
        builder.Append("\n");
        builder.Append(reclusData.GetSerializedData());
        forceSave = false;
        return builder.ToString();
    }

    /// <summary>
    /// Counts VALIDATED runes one by one across all five languages; RefreshAchievements compares
    /// this total with NB_RUNES.
    /// </summary>
    public int GetNbValidedRunes()
    {
        int nbValided = 0;
        LanguageData[] languages = { devotData, guerrierData, bardeData, alchimisteData, reclusData };
        foreach (LanguageData data in languages)
        {
            for (int i = 0; i < data.GetNbRunes(); i++)
            {
                if (data.GetRuneData(i).GetState() == RuneStateData.VALIDATED)
                {
                    nbValided++;
                }
            }
        }
        return nbValided;
    }
}
