/*
 * Open activates the screen and its bands, calls SetTerminal(false) on the camera colour effect,
 * resumes the lock from its unlock state, and shows the keyboards in the lock's language. Close
 * undoes the UI parts only while the screen is displayed. Loop and LateLoop do nothing while it is
 * hidden.
 */
using UnityEngine;

// Screen of a code lock, typed on the terminal keyboards
public class VisiocodeUI : MonoBehaviour
{
    public VisiocodeLockUI visiocodeLockUI;

    public void Init()
    {
        visiocodeLockUI.Init();
        gameObject.SetActive(false);
    }

    public void Open()
    {
        GameController controller = GameController.GetInstance();
        UIController uiController = controller.GetUIController();
        gameObject.SetActive(true);
        controller.GetCameraController().GetColorEffect().SetTerminal(false);
        uiController.visiocodeBandes.SetActive(true);
        visiocodeLockUI.Resume();
        uiController.terminalKeyboardsUI.OnOpen();
        uiController.terminalKeyboardsUI.Show(visiocodeLockUI.GetLanguage(), false);
    }

    public void Close()
    {
        // Guarded so a second Close does not hide the keyboards and bands again, as they belong to
        // the UI controller.
        if (IsDisplayed())
        {
            UIController uiController = GameController.GetInstance().GetUIController();
            uiController.terminalKeyboardsUI.Hide(false);
            uiController.visiocodeBandes.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    public bool IsDisplayed()
    {
        return gameObject.activeSelf;
    }

    public void Loop()
    {
        if (IsDisplayed())
        {
            GameController.GetInstance().GetUIController().terminalKeyboardsUI.Loop();
        }
    }

    public void LateLoop()
    {
        if (IsDisplayed())
        {
            visiocodeLockUI.LateLoop();
        }
    }
}
