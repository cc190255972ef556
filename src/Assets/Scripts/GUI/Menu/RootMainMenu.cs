/*
 * Whether a player controller exists decides the mode. Without one, Show activates play and quit;
 * with one, it activates resume and title, so each mode shows two of the four buttons. OnClic maps
 * ids 0 to 3 to opening save selection, quitting the application, closing the menu and launching
 * the load UI. The back action reads the resume button's visibility to tell the two modes apart.
 */
using UnityEngine;

// Play or quit on the title screen, resume or go back to the title in game
public class RootMainMenu : AbstractMainMenu
{
    public MainMenuButton playButton;
    public MainMenuButton quitButton;
    public MainMenuButton resumeButton;
    public MainMenuButton titleButton;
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
        playButton.Loop();
        quitButton.Loop();
        resumeButton.Loop();
        titleButton.Loop();
    }

    public override void Show(AbstractMainMenu previousMenu)
    {
        bool inGame = GameController.GetInstance().GetPlayerController() != null;
        gameObject.SetActive(true);
        playButton.gameObject.SetActive(!inGame);
        quitButton.gameObject.SetActive(!inGame);
        resumeButton.gameObject.SetActive(inGame);
        titleButton.gameObject.SetActive(inGame);
        playButton.InitRoll();
        quitButton.InitRoll();
        resumeButton.InitRoll();
        titleButton.InitRoll();
        // Cleared on each Show, so the next GetBrowser call builds a new browser.
        browser = null;
    }

    public override void ForceExit()
    {
        Hide();
    }

    public override void OnClic(int buttonId)
    {
        GameController gameController = GameController.GetInstance();
        UIController uiController = gameController.GetUIController();
        // The click sound plays for every id; an id outside 0 to 3 does nothing else.
        gameController.PlayGlobalSound("Play_menu_clic", false);
        switch (buttonId)
        {
            case 0:
                uiController.mainMenu.Swap(uiController.mainMenu.selectSaveMenu, true);
                break;
            case 1:
                Application.Quit();
                break;
            case 2:
                uiController.mainMenu.Hide();
                break;
            case 3:
                uiController.loadUI.Launch(false);
                break;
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
            // Pad rows are ordered play, resume, quit, title, one button per row, and the buttons
            // the current mode hides stay in the array.
            browser = new UIBrowser(GetBrowserId(), new OverableUI[][] { new OverableUI[] { playButton }, new OverableUI[] { resumeButton }, new OverableUI[] { quitButton }, new OverableUI[] { titleButton } }, 0, 0);
        }
        return browser;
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
        MainMenu mainMenu = gameController.GetUIController().mainMenu;
        gameController.PlayGlobalSound("Play_menu_return", false);
        // In game, with resume shown, back closes the menu and ends any pause that ShowPause
        // opened; on the title, MainMenu.Show brings back the press-button prompt.
        if (resumeButton.gameObject.activeSelf)
        {
            mainMenu.Hide();
        }
        else
        {
            mainMenu.Show();
        }
    }
}
