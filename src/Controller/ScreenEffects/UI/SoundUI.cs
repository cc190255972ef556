/*
 * Plays a sound indicator animation over a target and keeps it at the target's screen position on
 * each LateLoop until EndAnimation clears the target and hides it.
 */
using UnityEngine;

public class SoundUI : MonoBehaviour
{
    TargetInteractive target;
    Animator animator;

    public void Init()
    {
        this.gameObject.SetActive(true);
        animator = GetComponent<Animator>();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// A new call replaces the followed target and retriggers the animation.
    /// </summary>
    public void LaunchSound(TargetInteractive newTarget)
    {
        this.target = newTarget;
        this.gameObject.SetActive(true);
        this.animator.SetTrigger("Sound");
    }

    public void EndAnimation()
    {
        target = null;
        this.gameObject.SetActive(false);
    }

    public void LateLoop()
    {
        if (this.target != null && this.gameObject.activeSelf)
        {
            this.transform.position = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(target.GetTargetPosition());
        }
    }
}
