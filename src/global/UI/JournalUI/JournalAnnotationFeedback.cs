/*
 * Plays a feedback animation on an annotated journal key: SetKey picks the key, Launch moves this
 * object there and restarts it, and IsOnAnimation stays true until the first layer's state ends.
 */
using UnityEngine;

public class JournalAnnotationFeedback : MonoBehaviour
{
    private Animator animator;
    private JournalKeyUI key;

    public void Init()
    {
        animator = GetComponent<Animator>();
        key = null;
        gameObject.SetActive(false);
    }

    public void Resume()
    {
        gameObject.SetActive(false);
    }

    public bool IsOnAnimation()
    {
        return gameObject.activeSelf && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }

    public void SetKey(JournalKeyUI newKey)
    {
        key = newKey;
    }

    // Animation sur la touche annotée
    public void Launch()
    {
        if (key != null)
        {
            transform.position = key.transform.position;
            // Switching the object off and then on restarts the Animator, even while a previous
            // play is still running.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }
}
