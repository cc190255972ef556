/*
 * Two-state operated element: state 1 when every condition is valid, 0 otherwise, and 1 when
 * conditions is empty. Resume applies the state to the animator silently and skips to the end of
 * the animation. Loop recomputes the state every frame and plays the matching sound only when it
 * changes.
 */
using UnityEngine;

public class Operated : AbstractOperated
{
    public AbstractInteractiveState.OperatedOperation[] conditions;
    public Animator animator;

    private int currentState;

    public override void Init()
    {
        InitSound();
    }

    public override void Resume()
    {
        currentState = ComputeState();
        animator.SetInteger("State", currentState);
        StopAction();
    }

    public override void Loop()
    {
        int newState = ComputeState();
        if (newState != currentState)
        {
            currentState = newState;
            animator.SetInteger("State", currentState);
            PlaySound(currentState);
        }
    }

    private int ComputeState()
    {
        foreach (AbstractInteractiveState.OperatedOperation condition in conditions)
        {
            if (!condition.IsValid())
            {
                // The first invalid condition decides; later ones are not checked.
                return 0;
            }
        }
        return 1;
    }

    public void StopAction()
    {
        animator.SetTrigger("SkipAnimation");
    }

    public override void LateLoop()
    {
    }

    public override void PhysicLoop()
    {
    }

    public override bool IsCinematic()
    {
        return false;
    }

    public override int GetState()
    {
        return currentState;
    }

    public override int GetNbState()
    {
        return 2;
    }

    public override bool IsOnAction()
    {
        // On action until layer 0's current state reaches normalizedTime 1.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }
}
