/*
 * Rotating element of a calculator puzzle that is turned by dragging. While the puzzle isn't
 * acting, entering the element shows the tooltip of the linked CalculatorNumberPuzzle, registers
 * it with the inputs and adds it to the bloom pass, where DrawOnFX draws rollMesh with the outline
 * material. AutoExit undoes all three steps. A click that starts a drag hands the element to the
 * inputs controller, and RotateElement then sets its local z angle.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CalculatorVariatorPuzzle : AbstractRotateElementPuzzle, AbstractPostEffectMaskMesh
{
    public MeshRenderer rollMesh;

    private CalculatorNumberPuzzle number;

    /// <summary>
    /// SetNumber must run before use, because OnEnter, AutoExit and TryOpenJournal all read number.
    /// </summary>
    public void SetNumber(CalculatorNumberPuzzle newNumber)
    {
        number = newNumber;
    }

    public override void OnEnter()
    {
        if (IsActiveRune())
        {
            GameController gameController = GameController.GetInstance();
            gameController.GetUIController().toolTipUI.EnterRune(number);
            gameController.GetInputsController().EnterUI(this);
            PostEffectMaskRenderer.AddBloom(this);
        }
    }

    /// <summary>
    /// This undoes everything even when OnEnter skipped an inactive rune, and it always reports the
    /// exit as done.
    /// </summary>
    public override bool AutoExit(bool forceExit)
    {
        GameController gameController = GameController.GetInstance();
        gameController.GetUIController().toolTipUI.ExitRune(number);
        gameController.GetInputsController().ExitUI(this);
        PostEffectMaskRenderer.RemoveBloom(this);
        return true;
    }

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        GameController gameController = GameController.GetInstance();
        if (IsActiveRune() && gameController.IsInGame())
        {
            commandBuffer.DrawRenderer(rollMesh, gameController.GetUIController().outlineBloomMat);
        }
    }

    public bool OnlyOneFrame()
    {
        return false;
    }

    protected override bool IsActiveRune()
    {
        return !puzzle.OnAction();
    }

    public override bool IsDisplayed()
    {
        GameController gameController = GameController.GetInstance();
        // Shown only while the journal is closed, no drag is running and the puzzle is idle, so a
        // second drag can't start over one in progress.
        return gameController.GetJournal().IsClosed() && !gameController.GetInputsController().IsDragging() && !puzzle.IsOnAction();
    }

    public override void CheckClick()
    {
        InputsController inputsController = GameController.GetInstance().GetInputsController();
        if (IsDisplayed() && inputsController.OnStartDrag())
        {
            inputsController.EnterDragUI(this);
        }
    }

    public override bool TryOpenJournal()
    {
        return number.TryOpenJournal();
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.DRAG;
    }

    public override void RotateElement(float angle)
    {
        // Only z is set, so any local x or y rotation is replaced by 0.
        transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public override float GetCurrentRotation()
    {
        // Unity returns Euler angles from 0 to 360, so a -30 set by RotateElement reads back as
        // 330.
        return transform.localEulerAngles.z;
    }

    public override ItemReceiver GetItemReceiver()
    {
        return null;
    }

    public override bool CanBeUsedByPlayer()
    {
        // Pad use also requires the close zoom view to be on.
        return IsActiveRune() && GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom();
    }

    public override bool DisplayCursor()
    {
        return false;
    }

    public override Vector3 GetCursorWorldPosition()
    {
        return transform.position;
    }
}
