/*
 * Plays the powder animation of the transmutation balance and tracks whether it is running;
 * stopping it also refreshes the balance lights.
 */
using UnityEngine;

public class TransmutationBalancePowder : MonoBehaviour
{
    public Animator animator;
    public TransmutationBalancePuzzle balance;

    private bool onAction;

    public void LaunchPowder()
    {
        animator.SetTrigger("Launch");
        onAction = true;
    }

    public void StopPowder()
    {
        animator.SetTrigger("Stop");
        onAction = false;
        balance.UpdateLights(true);
    }

    public bool IsOnAction()
    {
        return onAction;
    }
}
