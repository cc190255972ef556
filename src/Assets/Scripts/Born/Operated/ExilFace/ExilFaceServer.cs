/*
 * Shows the face UI prefab under its own transform, with the face animator's server value fixed by
 * faceState rather than read from another object. Resume shows the face while hideState is zero
 * and turns the hatching off. It plays the fade "Wait" trigger when hidden. GetState gives 1 for
 * visible and 0 for hidden.
 */
using UnityEngine;

public class ExilFaceServer : AbstractOperated
{
    public AbstractInteractiveState hideState;
    public int faceState;

    private ExilFaceUI exilFaceUI;
    private bool isVisible;

    public override void Init()
    {

        exilFaceUI = Instantiate(GameController.GetInstance().GetUIController().exilFaceUI, transform);
    }

    public override void Resume()
    {

        isVisible = hideState.GetState() == 0;
        exilFaceUI.faceAnimator.SetFloat("ServerState", faceState);
        exilFaceUI.hatchingImg.enabled = false;
        if (!isVisible)
        {
            exilFaceUI.fadeAnimator.SetTrigger("Wait");
        }
    }


    public override void Loop()
    {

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
