/*
 * A clickable element over a tank, usable only when its puzzle's state is 0, the cursor is on, the
 * zoom is active, and orState or argentState is 1. Its bloom outlines orOverMesh when orState is
 * 1, or else argentOverMesh when argentState is 1. A game click, not a UI click, sends element -1
 * to the puzzle.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class TransmutationTankLingotPuzzle : AbstractPuzzleElement, AbstractPostEffectMaskMesh
{
    public MeshRenderer orOverMesh;
    public MeshRenderer argentOverMesh;
    public ActionInteractive orState;
    public ActionInteractive argentState;

    public void Init(AbstractPuzzle newPuzzle)
    {
        InitPuzzleElement(newPuzzle);
    }

    public override void OnEnter()
	{
		if (IsDisplayed())
		{
			GameController.GetInstance().GetInputsController().EnterUI(this);

			PostEffectMaskRenderer.AddBloom(this);
		}
	}

	/// <summary>
	/// Unregisters from the UI input and always reports the exit as done.
	/// </summary>
	public override bool AutoExit(bool forceExit)
	{
		GameController.GetInstance().GetInputsController().ExitUI(this);
		return true;
	}

	public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
	{
		GameController gameController = GameController.GetInstance();
		if (gameController.IsInGame())
		{
            // orState is checked first, so when both are 1 only orOverMesh is drawn.
            if (orState.GetState() == 1)
            {
                commandBuffer.DrawRenderer(orOverMesh, gameController.GetUIController().outlineBloomMat, 0);
            }
            else if (argentState.GetState() == 1)
            {
                commandBuffer.DrawRenderer(argentOverMesh, gameController.GetUIController().outlineBloomMat, 0);
            }
        }
	}

	public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.BUTTON;
	}

	public override void CheckClick()
	{
		if (IsDisplayed() && GameController.GetInstance().GetInputsController().OnGameClic())
		{
			puzzle.ClicOnElement(-1);
		}
	}

	/// <summary>
	/// All four conditions must hold. If neither state is 1 the element is hidden even while
	/// zoomed.
	/// </summary>
	public override bool IsDisplayed()
	{
        GameController gameController = GameController.GetInstance();
        return puzzle.GetState() == 0 && !gameController.GetInputsController().IsCursorOff() && gameController.GetUIController().closeZoomUI.IsOnZoom() && (orState.GetState() == 1 || argentState.GetState() == 1);
	}

	/// <summary>
	/// Returns true, unlike the other elements in this group.
	/// </summary>
	public bool OnlyOneFrame()
	{
		return true;
	}

	public override int GetState()
	{
		return 0;
	}

	public override bool IsOnAction()
	{
		return false;
	}

	public override int GetNbState()
	{
		return 1;
	}

    public override bool TryOpenJournal()
    {
        return false;
    }

    protected override bool IsActiveRune()
    {
        return false;
    }

    public override ItemReceiver GetItemReceiver()
    {
        return null;
    }

    /// <summary>
    /// Adds the zoom test again on top of IsDisplayed, which already requires it.
    /// </summary>
    public override bool CanBeUsedByPlayer()
    {
        return IsDisplayed() && GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom();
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
