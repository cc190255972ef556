/*
 * Appearance of a character, made of several variation objects of which one, or all, are shown.
 * Init activates them by index. For the journal, Init4Journal finds the animator once and
 * Reset4Journal shows a chosen variation playing the talk animation of the given character
 * animator; Reset4Journal needs Init4Journal to have run first.
 */
using UnityEngine;

public class PNJSkin : MonoBehaviour
{
    public GameObject[] variations;
    public Vector3 journalOffset;
    public Vector3 journalRotationOffset;

    private Animator journalAnimator;

    public void Init(int variationId, bool allVariations)
    {
        for (int i = 0; i < variations.Length; i++)
        {
            // An id outside the array with allVariations false leaves every variation hidden.
            variations[i].SetActive(allVariations || i == variationId);
        }
    }

    public void ShowAllVariations()
    {
        // The id is ignored when every variation is shown.
        Init(0, true);
    }

    public void Init4Journal()
    {
        journalAnimator = GetComponentInChildren<Animator>();
    }

    public void Reset4Journal(int variationId, HumanoidAnimator pnjAnimator)
    {
        Init(variationId, false);
        gameObject.SetActive(true);
        // The trigger name comes from the character's animator, so the journal copy plays the same
        // talk animation.
        journalAnimator.SetTrigger(pnjAnimator.GetTalkAnimation());
    }

    public void Hide4Journal()
    {
        gameObject.SetActive(false);
    }
}
