/*
 * Stat panel showing the validated rune count: Show enters pause unless the journal is already
 * open, retranslates texts and fills the count, while Hide closes the panel and exits the pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatUI : MonoBehaviour
{
    public CloseStatUI closeStatUI;
    public Text runesTxt;
    public I18nText[] i18nTexts;

    public void Init()
    {
        AbstractPlateform abstractPlateform = GameController.GetInstance().GetPlateformController();
        I18nType i18nType = abstractPlateform.GetOptions().i18n;
        gameObject.SetActive(true);
        // The close button is initialised while the panel is active, then the panel is hidden
        // again.
        closeStatUI.Init();
        foreach (I18nText i18nText in i18nTexts)
        {
            i18nText.Init(i18nType, abstractPlateform.GetI18nPlateformType());
        }
        gameObject.SetActive(false);
    }

    public void Loop()
    {
        if (gameObject.activeSelf)
        {
            closeStatUI.Loop();
        }
    }

    public void Show()
    {
        GameController gameController = GameController.GetInstance();
        AbstractPlateform abstractPlateform = gameController.GetPlateformController();
        I18nType i18nType = abstractPlateform.GetOptions().i18n;

        if (gameController.GetJournal().IsClosed())
        {
            gameController.GetPauseController().EnterPause(false, false, true);
        }
        foreach (I18nText i18nText in i18nTexts)
        {
            i18nText.Translate(i18nType, abstractPlateform.GetI18nPlateformType());
        }

        gameObject.SetActive(true);
        closeStatUI.Resume();
        // For example, 4 validated runes display as 4/13.
        runesTxt.text = gameController.GetLanguageController().GetNbValidedRunes().ToString() + "/13";
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        closeStatUI.ForceExit();
        // ExitPause is called on every Hide, whether or not Show entered pause.
        GameController.GetInstance().GetPauseController().ExitPause();
    }


    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }
}
