/*
 * Drives the screen's fade animator, transition and the back and trans objects for
 * SpecialistScreen. Resume either skips the fade to its end or hides it, and shows trans while
 * displayed and back otherwise. Launch and LaunchTransition start the two animated steps, each
 * with a switch sound.
 */
using UnityEngine;

public class SpecialistScreenUI : MonoBehaviour
{
    public TerminalTransitionUI transition;
    public Animator fade;
    public GameObject back;
    public GameObject trans;


    public void Init()
    {
        gameObject.SetActive(true);
        fade.gameObject.SetActive(true);
        transition.Init();
    }

    public void Resume(bool isDisplayed, bool isLaunched)
    {
        fade.gameObject.SetActive(isDisplayed);
        // Only a screen that is both displayed and already launched jumps to the end of its
        // animation; every other case resets to hidden.
        if (isDisplayed & isLaunched)
        {
            fade.SetTrigger("SkipAnimation");
        }
        else
        {
            Hide();
        }
        back.SetActive(!isDisplayed);
        trans.SetActive(isDisplayed);
    }

    public void Hide()
    {
        fade.SetTrigger("Wait");
        transition.Hide();
    }

    public void Launch()
    {
        fade.SetTrigger("Activation");
        GameController.GetInstance().PlayGlobalSound("Play_screen_switch", false);
    }

    public void LaunchTransition()
    {
        fade.gameObject.SetActive(true);
        back.SetActive(false);
        trans.SetActive(true);
        transition.Launch();
        GameController.GetInstance().PlayGlobalSound("Play_screen_switch", false);
    }


}
