/*
 * Light driven by an Animator Error trigger: LaunchError sets it, Resume clears a pending one, and
 * IsOnAction holds until layer 0's current state reaches normalizedTime 1.
 */
using UnityEngine;

public class TransmutationBalanceLightPuzzle : MonoBehaviour
{
    public Animator animator;

    public void Resume()
    {
        animator.ResetTrigger("Error");
    }

    public void LaunchError()
    {
        animator.SetTrigger("Error");
    }

    public bool IsOnAction()
    {
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }
}
