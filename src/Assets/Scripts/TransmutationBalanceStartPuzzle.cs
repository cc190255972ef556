/*
 * The balance puzzle's start button. When displayed, hovering registers it with the UI input, adds
 * a bloom outline and shows overMesh pressed in if a click is held. A UI click sends element -1 to
 * the owning puzzle and plays sound 0, and its action state and error feedback come from
 * lightPuzzle.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class TransmutationBalanceStartPuzzle : AbstractPuzzleElement, AbstractPostEffectMaskMesh
{
    public MeshRenderer overMesh;
    public TransmutationBalanceLightPuzzle lightPuzzle;

    public void Init(AbstractPuzzle newPuzzle)
	{
		InitPuzzleElement(newPuzzle);
        InitSound();
	}

    public void Resume()
    {
        lightPuzzle.Resume();
    }

    public override void OnEnter()
	{
		if (IsDisplayed())
		{
			InputsController inputsController = GameController.GetInstance().GetInputsController();
			inputsController.EnterUI(this);

			PostEffectMaskRenderer.AddBloom(this);

			if (inputsController.IsOnClic())
			{
				// A -0.015 z offset gives the pressed look, and AutoExit puts it back to zero.
				overMesh.transform.localPosition = new Vector3(0, 0, -0.015f);
			}
		}
	}

	/// <summary>
	/// Unregisters, removes the bloom and resets the press offset, then always reports the exit as
	/// done.
	/// </summary>
	public override bool AutoExit(bool forceExit)
	{
		GameController.GetInstance().GetInputsController().ExitUI(this);

		PostEffectMaskRenderer.RemoveBloom(this);
		overMesh.transform.localPosition = Vector3.zero;
		return true;
	}

	/// <summary>
	/// Draws the outline with the shared bloom material only while in game.
	/// </summary>
	public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
	{
		GameController gameController = GameController.GetInstance();
		UIController uiController = gameController.GetUIController();

		if (gameController.IsInGame())
		{
			commandBuffer.DrawRenderer(overMesh, uiController.outlineBloomMat, 0);
		}
	}

	public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.BUTTON;
	}

	public override void CheckClick()
	{
		if (IsDisplayed() && GameController.GetInstance().GetInputsController().OnUiClic())
		{
			puzzle.ClicOnElement(-1);
            PlaySound(0);
		}
	}

    public override bool TryOpenJournal()
    {
        return false;
    }

    /// <summary>
    /// Hidden while the puzzle is busy or the journal is open.
    /// </summary>
    public override bool IsDisplayed()
	{
		return !puzzle.IsOnAction() && GameController.GetInstance().GetJournal().IsClosed();
	}

    public bool OnlyOneFrame()
    {
        return false;
    }

    public override int GetState()
	{
		return 0;
	}

	/// <summary>
	/// The balance puzzle's OnAction reads this, so a running light sequence counts as puzzle
	/// activity.
	/// </summary>
	public override bool IsOnAction()
    {
        return lightPuzzle.IsOnAction();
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
        return IsDisplayed();
    }

    public override bool DisplayCursor()
    {
        return false;
    }

    public override Vector3 GetCursorWorldPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// Has a single state, so forcing a state does nothing.
    /// </summary>
    public void ForceState(int state)
    {

    }

    public bool IsKeyRune()
    {
        return false;
    }

    public void LaunchError()
    {
        lightPuzzle.LaunchError();
    }
}
