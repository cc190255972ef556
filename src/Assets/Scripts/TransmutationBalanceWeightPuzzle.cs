/*
 * A weight that the player moves between its rest spot and the pan. Init records its original
 * parent and local position. Refresh either reparents it to panPosition's parent at panPosition's
 * local position, or restores the recorded spot, and resets its rotation either way. State 1 means
 * on the pan, and the balance puzzle adds up puzzleElementId for the weights in that state.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class TransmutationBalanceWeightPuzzle : AbstractPuzzleElement, AbstractPostEffectMaskMesh
{
	public MeshRenderer overMesh;
	public Transform panPosition;

	/// <summary>
	/// Captured once in Init, so Refresh relies on Init having run first.
	/// </summary>
	private Transform initialParent;
	private Vector3 initialLocalPosition;

	private bool onPan;

	public void Init(AbstractPuzzle newPuzzle)
	{
		InitPuzzleElement(newPuzzle);

        onPan = false;
		initialParent = transform.parent;
		initialLocalPosition = transform.localPosition;
	}

	public void Resume()
    {
		onPan = false;
		Refresh();
	}

    public override void OnEnter()
	{
		if (IsDisplayed())
		{
			GameController.GetInstance().GetInputsController().EnterUI(this);

			PostEffectMaskRenderer.AddBloom(this);
		}
	}

	public override bool AutoExit(bool forceExit)
	{
		GameController.GetInstance().GetInputsController().ExitUI(this);

		PostEffectMaskRenderer.RemoveBloom(this);
		return true;
	}

	public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
	{
		GameController gameController = GameController.GetInstance();
		if (gameController.IsInGame() && overMesh != null)
		{
			commandBuffer.DrawRenderer(overMesh, gameController.GetUIController().outlineBloomMat, 0);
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
            // The sound is picked from the state before the toggle: 0 when placing the weight, 1
            // when removing it.
            PlaySound(onPan ? 1 : 0);
            onPan = !onPan;
			// The toggle comes first so the puzzle's weight recount sees the new state.
			puzzle.ClicOnElement(-2);
			Refresh();
		}
	}

    /// <summary>
    /// Toggles and moves the weight without notifying the puzzle.
    /// </summary>
    public void SwitchState()
    {
        onPan = !onPan;
        Refresh();
    }

    public override bool TryOpenJournal()
    {
        return false;
    }

    /// <summary>
    /// Hidden while the puzzle is busy; the journal state is not checked here.
    /// </summary>
    public override bool IsDisplayed()
	{
		return !puzzle.IsOnAction();
	}

	public bool OnlyOneFrame()
	{
		return false;
	}

	public override int GetState()
	{
        if (!onPan)
        {
            return 0;
        }

        return 1;
	}

	public override bool IsOnAction()
	{
		return false;
	}

	public override int GetNbState()
	{
		return 2;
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
    /// Any positive state puts the weight on the pan.
    /// </summary>
    public void ForceState(int state)
    {
        onPan = state > 0;
        Refresh();
    }

    public void Refresh()
    {
        if (onPan)
        {
            // Parenting to the same parent as panPosition makes the weight follow that transform
            // when the pan moves.
            transform.parent = panPosition.parent;
            transform.localPosition = panPosition.localPosition;
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            transform.parent = initialParent;
            transform.localPosition = initialLocalPosition;
            transform.localRotation = Quaternion.identity;
        }
    }
}
