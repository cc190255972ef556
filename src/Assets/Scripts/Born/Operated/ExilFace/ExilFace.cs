/*
 * Shows the face UI prefab under root and sets it from two interactive states. Resume takes the
 * command that matches the current level, and the face is visible while that command's state is
 * zero. Resume also passes the server state to the face animator and turns the hatching on. A
 * hidden face gets the fade "Wait" trigger, HideFace plays "Stop", and GetState gives 1 for
 * visible and 0 for hidden.
 */
using UnityEngine;

public class ExilFace : AbstractOperated
{
    public Transform root;
    public ActionInteractive serverState;
    public ActionInteractive levelState;
    public ActionInteractive[] commands;

    private ExilFaceUI exilFaceUI;
    private bool isVisible;

    public override void Init()
    {
        exilFaceUI = Instantiate(GameController.GetInstance().GetUIController().exilFaceUI, root);
    }

    public override void Resume()
    {
        // The level state, minus one, picks the command and is clamped to the array: level 1 picks
        // commands[0], level 0 also picks commands[0], and level 5 with 3 commands picks
        // commands[2].
        isVisible = commands[Mathf.Clamp(levelState.GetState() - 1, 0, commands.Length - 1)].GetState() == 0;
        exilFaceUI.faceAnimator.SetFloat("ServerState", serverState.GetState());
        exilFaceUI.hatchingImg.enabled = true;
        if (!isVisible)
        {
            exilFaceUI.fadeAnimator.SetTrigger("Wait");
        }
    }


    public override void Loop()
    {

    }

    public void HideFace()
    {
        exilFaceUI.fadeAnimator.SetTrigger("Stop");
        isVisible = false;
    }

    public override void LateLoop()
    {

    }

    public override void PhysicLoop()
    {

    }


    public override bool IsOnAction()
    {
        return false;
    }

    public override bool IsCinematic()
    {
        return false;
    }

    public void ForceState(int newState)
    {

    }

    public override int GetState()
    {
        if (!isVisible)
        {
            return 0;
        }
        return 1;
    }

    public override int GetNbState()
    {
        return 2;
    }

    public override bool IsOnAnimation()
    {
        return IsOnAction();
    }

}
