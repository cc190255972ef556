/*
 * Loop picks the target each frame and hides the pointer when the inputs controller is not a
 * PadController or nothing is pointed at. LateLoop then moves the pointer to the target's cursor
 * screen position, as seen by the current camera.
 */
using UnityEngine;

// The pointer of the pad, over the element selected by the pad controller
public class PadPointer : MonoBehaviour
{
    private AbstractPadInteractive target;

    public void Init()
    {
        target = null;
        gameObject.SetActive(false);
    }

    public void Loop()
    {
        PadController padController = GameController.GetInstance().GetInputsController() as PadController;
        target = padController == null ? null : padController.GetPointedInteractive();
        gameObject.SetActive(target != null);
    }

    public void LateLoop()
    {
        if (target != null)
        {
            transform.position = target.GetCursorScreenPosition(GameController.GetInstance().GetCameraController().GetCamera());
        }
    }
}
