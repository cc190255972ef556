/*
 * Page that acts on the save slot chosen on the previous page: continue it, start a new game on
 * it, or go back to save selection. Show hides the continue button when the current save is empty.
 * The pad browser lists the three buttons in a single column; it is built on first request and
 * kept until ResetBrowser clears it.
 */
using UnityEngine;

// Menu of the selected save : continue it or start a new game on it
public class PlayMainMenu : AbstractMainMenu
{
    public MainMenuButton continueButton;
    public MainMenuButton newGameButton;
    public MainMenuButton backButton;
    public I18nText[] i18nTexts;

    private AbstractUIBrowser browser;

    public override void Init()
    {
        AbstractPlateform plateformController = GameController.GetInstance().GetPlateformController();
        foreach (I18nText text in i18nTexts)
        {
            text.Init(plateformController.GetOptions().i18n, plateformController.GetI18nPlateformType());
        }
        Hide();
        browser = null;
    }

    public override void Loop()
    {
        continueButton.Loop();
        newGameButton.Loop();
        backButton.Loop();
    }

    public override void Show(AbstractMainMenu previousMenu)
    {
        gameObject.SetActive(true);
        // Continue is shown only when the place controller's current save is not empty, so an
        // empty slot can only start a new game.
        continueButton.gameObject.SetActive(!GameController.GetInstance().GetPlaceController().GetGameSave().IsEmptySave());
        continueButton.InitRoll();
        newGameButton.InitRoll();
        backButton.InitRoll();
    }

    public override void ForceExit()
    {
        Hide();
    }

    public override void OnClic(int buttonId)
    {
        GameController gameController = GameController.GetInstance();
        // Id 2 goes back. Any other id plays the click sound and launches the save with buttonId
        // == 1 as its argument, so id 0 passes false and id 1 passes true.
        if (buttonId == 2)
        {
            GoToPreviousMenu();
        }
        else
        {
            gameController.PlayGlobalSound("Play_menu_clic", false);
            gameController.GetPlaceController().LaunchGameSave(buttonId == 1);
        }
    }

    public override bool IsOpen()
    {
        return gameObject.activeSelf;
    }

    public override AbstractUIBrowser GetBrowser()
    {
        if (browser == null)
        {
            // Rows are continue, new game and back, starting on row 0. Show does not clear the
            // browser, so it is rebuilt only after ResetBrowser.
            browser = new UIBrowser(GetBrowserId(), new OverableUI[][] { new OverableUI[] { continueButton }, new OverableUI[] { newGameButton }, new OverableUI[] { backButton } }, 0, 0);
        }
        return browser;
    }

    public void ResetBrowser()
    {
        browser = null;
    }

    public override void Translate(I18nType i18n, I18nPlateformType i18nPlateformType)
    {
        foreach (I18nText text in i18nTexts)
        {
            text.Translate(i18n, i18nPlateformType);
        }
    }

    public override void GoToPreviousMenu()
    {
        GameController gameController = GameController.GetInstance();
        UIController uiController = gameController.GetUIController();
        gameController.PlayGlobalSound("Play_menu_return", false);
        // Back always returns to the save selection page with the backward animation.
        uiController.mainMenu.Swap(uiController.mainMenu.selectSaveMenu, false);
    }
}
