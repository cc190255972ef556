/*
 * Hosts the pages of the title and pause menu and keeps one of them current. Swap exits that page,
 * shows the new one with the previous page passed in, and fires a forward or back animation. Show
 * opens on the press-button prompt, and Loop turns that prompt into the root page on a UI click or
 * a valid shortcut; ShowPause skips the prompt. Init must run before any other call, because it
 * fetches the animator and initializes all three pages.
 */
using System.Collections.Generic;
using UnityEngine;

// Title menu, also the pause menu in game
public class MainMenu : MonoBehaviour, AbstractPadUI
{
    public RootMainMenu rootMenu;
    public SelectSaveMainMenu selectSaveMenu;
    public PlayMainMenu playMenu;
    public GameObject pressButton;

    private Animator animator;
    private AbstractMainMenu currentMenu;
    /// <summary>
    /// Set only when ShowPause entered the pause itself, so Hide ends only that pause and leaves a
    /// pause opened elsewhere running.
    /// </summary>
    private bool needQuitPause;

    public void Init()
    {
        animator = GetComponent<Animator>();
        rootMenu.Init();
        selectSaveMenu.Init();
        playMenu.Init();
        currentMenu = null;
        needQuitPause = false;
        gameObject.SetActive(false);
    }

    // Title screen : waits for a button before the root menu
    public void Show()
    {
        ExitCurrentMenu();
        gameObject.SetActive(true);
        pressButton.SetActive(true);
    }

    public void ShowPause()
    {
        PauseController pauseController = GameController.GetInstance().GetPauseController();
        if (!pauseController.InPause())
        {
            pauseController.EnterPause(false, false, true);
            needQuitPause = true;
        }
        gameObject.SetActive(true);
        pressButton.SetActive(false);
        Swap(rootMenu, true);
    }

    public void Hide()
    {
        ExitCurrentMenu();
        gameObject.SetActive(false);
        if (needQuitPause)
        {
            GameController.GetInstance().GetPauseController().ExitPause();
            needQuitPause = false;
        }
    }

    private void ExitCurrentMenu()
    {
        if (currentMenu != null)
        {
            currentMenu.ForceExit();
            currentMenu = null;
        }
    }

    public void Swap(AbstractMainMenu newMenu, bool forward)
    {
        // Captured before currentMenu changes so the new page's Show knows the page the player
        // came from; it is null on the first swap after the prompt.
        AbstractMainMenu previousMenu = currentMenu;
        if (previousMenu != null)
        {
            previousMenu.ForceExit();
        }
        currentMenu = newMenu;
        newMenu.Show(previousMenu);
        animator.SetTrigger(forward ? "Next" : "Previous");
    }

    public void GoToPreviousMenu()
    {
        if (currentMenu != null)
        {
            currentMenu.GoToPreviousMenu();
        }
    }

    public void Loop()
    {
        // While the prompt is up the pages are not looped; a UI click or a valid shortcut replaces
        // the prompt with the root page, going forward.
        if (WaitPressButton())
        {
            GameController gameController = GameController.GetInstance();
            InputsController inputsController = gameController.GetInputsController();
            if (inputsController.OnUiClic() || inputsController.IsShortcutValid())
            {
                gameController.PlayGlobalSound("Play_menu_clic", false);
                pressButton.SetActive(false);
                Swap(rootMenu, true);
            }
        }
        else if (currentMenu != null)
        {
            currentMenu.Loop();
        }
    }

    public bool WaitPressButton()
    {
        return gameObject.activeSelf && pressButton.activeSelf;
    }

    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }

    public bool IsOnAnimation()
    {
        // Only layer 0 is read; a normalizedTime below 1 means its current state has not yet
        // played through once.
        return gameObject.activeSelf && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }

    public AbstractUIBrowser GetBrowser()
    {
        return currentMenu == null ? null : currentMenu.GetBrowser();
    }

    public int GetBrowserId()
    {
        // With no current page, such as while the prompt shows, the id falls back to this object's
        // own instance id.
        return currentMenu == null ? GetInstanceID() : currentMenu.GetBrowserId();
    }

    public IEnumerable<BulleTradUI> GetBulles()
    {
        return null;
    }
}
