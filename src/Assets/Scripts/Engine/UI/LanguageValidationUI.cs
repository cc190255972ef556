/*
 * Popup that shows either a language's validation text and icon or a link message, retranslating
 * its texts each time, and plays a stringer sound at most once per cooldown. Hiding it may also
 * close the journal, and Loop drives the close button and counts the cooldown down.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageValidationUI : MonoBehaviour
{
    public CloseLanguageValidationUI closeButton;
    public I18nText[] i18nTexts;
    public Image imgLanguage;
    public Image imgLink;
    public Sprite[] pictos;
    public float linkStringerTime;
    /// <summary>
    /// Seconds left before the stringer may play again; zero or below means it can play.
    /// </summary>
    float linkStringerTimeLeft;

    public void Init()
    {
        AbstractPlateform abstractPlateform = GameController.GetInstance().GetPlateformController();
        I18nType i18nType = abstractPlateform.GetOptions().i18n;
        gameObject.SetActive(true);
        closeButton.Init(this);
        foreach (I18nText i18nText in i18nTexts)
        {
            i18nText.Init(i18nType, abstractPlateform.GetI18nPlateformType());
        }
        gameObject.SetActive(false);
        linkStringerTimeLeft = 0;
    }

    public void Loop()
    {
        if (gameObject.activeSelf)
        {
            closeButton.Loop();
        }
        // Counts down even while hidden, so the cooldown runs out between popups.
        if (linkStringerTimeLeft > 0)
        {
            linkStringerTimeLeft -= Time.deltaTime;
        }
    }

    public void ShowLangugage(LanguageType language)
    {
        AbstractPlateform abstractPlateform = GameController.GetInstance().GetPlateformController();
        I18nType i18nType = abstractPlateform.GetOptions().i18n;
        for (int i = 0; i < i18nTexts.Length; i++)
        {
            I18nText i18nText = i18nTexts[i];
            i18nText.Translate(i18nType, abstractPlateform.GetI18nPlateformType());
            // Only the text whose index equals the language's enum value stays visible, so
            // i18nTexts and pictos must be ordered by LanguageType.
            i18nText.gameObject.SetActive(i == (int)language);
        }
        
        imgLanguage.sprite = pictos[(int)language];
        imgLanguage.gameObject.SetActive(true);
        imgLink.gameObject.SetActive(false);
        gameObject.SetActive(true);
        closeButton.Resume();
        // With linkStringerTime 3, a second call 1 second after the first finds 2 seconds left and
        // stays silent.
        if (linkStringerTimeLeft <= 0)
        {
            GameController.GetInstance().GetPlaceController().PlayStringer("Lien");
            linkStringerTimeLeft = linkStringerTime;
        }
    }

    public void ShowLink()
    {
        AbstractPlateform abstractPlateform = GameController.GetInstance().GetPlateformController();
        I18nType i18nType = abstractPlateform.GetOptions().i18n;
        for (int i = 0; i < i18nTexts.Length; i++)
        {
            I18nText i18nText = i18nTexts[i];
			i18nText.Translate(i18nType, abstractPlateform.GetI18nPlateformType());
			// Only the text at index 5 is shown for the link message.
			i18nText.gameObject.SetActive(i == 5);
        }

		imgLanguage.gameObject.SetActive(false);
		imgLink.gameObject.SetActive(true);
		gameObject.SetActive(true);
		closeButton.Resume();
    }

    public void Hide()
    {
		Journal journal = GameController.GetInstance().GetJournal();
        gameObject.SetActive(false);
		closeButton.ForceExit();
		// When the journal is open, it is closed only if TryLaunchOngletValidation returns false.
		if (journal.IsOpened() && !journal.TryLaunchOngletValidation())
		{
			journal.Close();
		}
    }

    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }
}
