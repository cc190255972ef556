/*
 * Exit transition to the title screen: Launch reports end-of-game info to the platform, then plays
 * an Out or OutLong animation, and EndAnimation returns to the title.
 */
using UnityEngine;

public class LoadUI : MonoBehaviour
{
    Animator animator;

    public void Init()
    {
        gameObject.SetActive(true);
        animator = GetComponent<Animator>();
        // The Animator stays disabled until Launch, so nothing plays while the object sits idle.
        animator.enabled = false;
        gameObject.SetActive(false);
    }

    public void Launch(bool outLong)
    {
        Launch(outLong, false);
    }

    public void Launch(bool outLong, bool endDemo)
    {
        GameController gameController = GameController.GetInstance();
        if (endDemo)
        {
            gameController.GetPlateformController().SetEndGameInfos(gameController.GetLanguageController().GetNbValidedRunes(), gameController.GetInputsController().GetControllerType());
        }
        else
        {
            // Outside the end of the demo, -1 is passed in place of the validated rune count.
            gameController.GetPlateformController().SetEndGameInfos(-1, gameController.GetInputsController().GetControllerType());
        }
        gameObject.SetActive(true);
        animator.enabled = true;
        if (outLong)
        {
            animator.SetTrigger("OutLong");
        }
        else
        {
            animator.SetTrigger("Out");
        }
    }

    public void EndAnimation()
    {
        GameController.GetInstance().GetPlaceController().BackToTitle();
    }
}
