/*
 * Base for components that choose an ActionInteractive's state on resume and on request.
 */
using UnityEngine;

public abstract class AbstractStateComputer : MonoBehaviour
{
    public abstract int ResumeState(ActionInteractive currentAction);

    public abstract int ComputeState(ActionInteractive currentAction);
}
