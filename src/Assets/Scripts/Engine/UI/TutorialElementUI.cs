/*
 * One tutorial panel that, each frame while active, shows the popup matching the current
 * controller type, swaps its button icons for that controller and retranslates its texts. Mouse
 * input shows the mouse popup; other controllers show the pad popup, or the console popup when one
 * exists and the platform cannot switch controller types. Icon sprites come from the shared
 * tutorial UI, indexed by the controller type's enum value.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialElementUI : MonoBehaviour
{
    public GameObject mousePopup;
    public GameObject padPopup;
    public GameObject consolePopup;
    public Image[] buttonsAction;
    public Image[] buttonsCancel;
    public Image[] buttonsJournal;
    public Image[] buttonsInventory;
    public Image[] buttonsClues;
    public I18nText[] i18nTexts;

    public void Init(I18nType i18n, I18nPlateformType i18nPlateformType)
    {
        foreach (I18nText i18nText in i18nTexts)
        {
            i18nText.Init(i18n, i18nPlateformType);
        }
        // Init leaves the panel active after initialising its texts.
        gameObject.SetActive(true);
    }

    public void Loop()
    {
        if (gameObject.activeSelf)
        {
            GameController gameController = GameController.GetInstance();
            AbstractPlateform abstractPlateform = gameController.GetPlateformController();
            InputsController.ControllerType controllerType = gameController.GetInputsController().GetControllerType();
            if (controllerType == InputsController.ControllerType.MOUSE)
            {
                // Each popup is optional and null-checked here; any may be left unset.
                if (mousePopup != null)
                {
                    mousePopup.gameObject.SetActive(true);
                }
                if (padPopup != null)
                {
                    padPopup.gameObject.SetActive(false);
                }
                if (consolePopup != null)
                {
                    consolePopup.gameObject.SetActive(false);
                }
            }
            else
            {
                TutorialUI tutorialUi = gameController.GetUIController().tutorialUI;
                // A missing console popup falls back to the pad popup, so the else branch can use
                // consolePopup without a null check.
                if (consolePopup == null || abstractPlateform.CanSwitchControllerType())
                {
                    if (mousePopup != null)
                    {
                        mousePopup.gameObject.SetActive(false);
                    }
                    if (padPopup != null)
                    {
                        padPopup.gameObject.SetActive(true);
                    }
                }
                else
                {
                    consolePopup.gameObject.SetActive(true);
                    if (mousePopup != null)
                    {
                        mousePopup.gameObject.SetActive(false);
                    }
                    if (padPopup != null)
                    {
                        padPopup.gameObject.SetActive(false);
                    }
                }
                // Icons are only changed for non-mouse controllers, so in mouse mode they keep the
                // last sprites set; each tutorial UI array needs an entry at every controller type
                // index used.
                foreach (Image img in buttonsAction)
                {
                    img.sprite = tutorialUi.buttonsAction[(int)controllerType];
                }
                foreach (Image img in buttonsCancel)
                {
                    img.sprite = tutorialUi.buttonsCancel[(int)controllerType];
                }
                foreach (Image img in buttonsJournal)
                {
                    img.sprite = tutorialUi.buttonsJournal[(int)controllerType];
                }
                foreach (Image img in buttonsInventory)
                {
                    img.sprite = tutorialUi.buttonsInventory[(int)controllerType];
                }
                foreach (Image img in buttonsClues)
                {
                    img.sprite = tutorialUi.buttonsClues[(int)controllerType];
                }
            }
            // Texts are retranslated every loop, so a language change shows on the next frame.
            Translate(abstractPlateform.GetOptions().i18n, abstractPlateform.GetI18nPlateformType());
        }
    }

    public void PlaySound()
    {
        // Sound is played by the shared tutorial UI, not by this element.
        GameController.GetInstance().uiController.tutorialUI.PlaySound();
    }

    public void Translate(I18nType i18n, I18nPlateformType i18nPlateformType)
    {
        foreach (I18nText i18nText in i18nTexts)
        {
            i18nText.Translate(i18n, i18nPlateformType);
        }
    }

}
