/*
 * Base of every page of the main menu. MainMenu drives the current page through Show, Loop and
 * ForceExit, and reads its browser for pad navigation.
 */
using UnityEngine;

public abstract class AbstractMainMenu : MonoBehaviour
{
    public abstract void Init();
    public abstract void Loop();
    public abstract void Show(AbstractMainMenu previousMenu);
    public abstract void ForceExit();
    public abstract void OnClic(int buttonId);
    public abstract bool IsOpen();
    public abstract AbstractUIBrowser GetBrowser();
    public abstract void Translate(I18nType i18n, I18nPlateformType i18nPlateformType);
    public abstract void GoToPreviousMenu();

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The Unity instance id is unique per object, so each page's browser id differs from the
    /// MainMenu's own id.
    /// </summary>
    public int GetBrowserId()
    {
        return GetInstanceID();
    }
}
