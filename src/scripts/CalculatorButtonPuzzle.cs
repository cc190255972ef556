/*
 * A push button inside a puzzle: clicking it while the puzzle isn't in action calls
 * ClicOnElement(0) on the puzzle and plays a click sound. Hovering registers it as entered UI and
 * adds a bloom outline of overMesh; if the click is held on entry, overMesh is shifted 0.01 along
 * local -z, and AutoExit undoes all of these. It has a single state, 0.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CalculatorButtonPuzzle : AbstractPuzzleElement, AbstractPostEffectMaskMesh
{
	public MeshRenderer overMesh;

	public void Init(AbstractPuzzle newPuzzle)
	{
		this.InitPuzzleElement(newPuzzle);
		this.InitSound();
	}

	public override void OnEnter()
	{
		// Entry has no effect while the puzzle is in action.
		if (this.IsDisplayed())
		{
			InputsController inputsController = GameController.GetInstance().GetInputsController();
			inputsController.EnterUI(this);
			PostEffectMaskRenderer.AddBloom(this);
			if (inputsController.IsOnClic())
			{
				// Pressed look, reset to zero in AutoExit.
				this.overMesh.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			}
		}
	}

	public override bool AutoExit(bool forceExit)
	{
		GameController.GetInstance().GetInputsController().ExitUI(this);
		PostEffectMaskRenderer.RemoveBloom(this);
		this.overMesh.transform.localPosition = Vector3.zero;
		return true;
	}

	public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
	{
		GameController instance = GameController.GetInstance();
		// Drawn only in game and only if overMesh is assigned.
		if (this.overMesh != null && instance.IsInGame())
		{
			commandBuffer.DrawRenderer(this.overMesh, instance.GetUIController().outlineBloomMat, 0);
		}
	}

	public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.BUTTON;
	}

	public override void CheckClick()
	{
		if (this.IsDisplayed() && GameController.GetInstance().GetInputsController().OnUiClic())
		{
			this.puzzle.ClicOnElement(0);
			this.PlaySound(SoundStateIdType.PUZZLE_BUTTON_1_CLIC);
		}
	}

	public override bool TryOpenJournal()
	{
		return false;
	}

	public override bool IsDisplayed()
	{
		return !this.puzzle.IsOnAction();
	}

	public bool OnlyOneFrame()
	{
		return false;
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

	protected override bool IsActiveRune()
	{
		return false;
	}

	public override ItemReceiver GetItemReceiver()
	{
		return null;
	}

	public override bool CanBeUsedByPlayer()
	{
		return this.IsDisplayed() && !this.puzzle.IsOnAction();
	}

	public override bool DisplayCursor()
	{
		return false;
	}

	public override Vector3 GetCursorWorldPosition()
	{
		return base.transform.position;
	}

	/// <summary>
	/// No effect; the button's state is always 0.
	/// </summary>
	public void ForceState(int state)
	{
	}
}
