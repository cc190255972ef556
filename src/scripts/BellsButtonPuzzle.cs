/*
 * A draggable button of the bells puzzle: moving it carries both its own transform and rollMesh,
 * and while hovered in zoom it draws a bloom outline of rollMesh. Drags start only while the
 * owning puzzle's state is 0; once that state is above zero the cursor becomes RUNES. Its collider
 * is disabled by Init and toggled afterwards by the puzzle through SetClicable.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BellsButtonPuzzle : AbstractDragElementPuzzle, AbstractPostEffectMaskMesh
{
	public MeshRenderer rollMesh;
	private BoxCollider buttonCollider;
	
	public void Init(AbstractPuzzle newPuzzle)
	{
		this.InitDragElement(newPuzzle);
		// The collider must be fetched before SetClicable, which dereferences it.
		buttonCollider = GetComponent<BoxCollider>();
		SetClicable(false);
	}

	public void SetClicable(bool clicable)
	{
		buttonCollider.enabled = clicable;
	}

	public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
	{
		GameController instance = GameController.GetInstance();
		UIController uiController = instance.GetUIController();
		// Outline drawn only in game, while the puzzle state is 0 and the zoom UI is zoomed;
		// OnEnter registers this mesh with the bloom renderer and AutoExit removes it.
		if (instance.IsInGame() && puzzle.GetState() == 0 && uiController.closeZoomUI.IsOnZoom())
		{
			commandBuffer.DrawRenderer(this.rollMesh, uiController.outlineBloomMat, 0);
		}
	}

	public override void OnEnter()
	{
		GameController.GetInstance().GetInputsController().EnterUI(this);
		PostEffectMaskRenderer.AddBloom(this);
	}

	public override bool AutoExit(bool forceExit)
	{
		GameController.GetInstance().GetInputsController().ExitUI(this);
		PostEffectMaskRenderer.RemoveBloom(this);
		// Exit is always accepted after leaving the UI and removing the bloom.
		return true;
	}

	public override InteractiveCursorType GetCursorType()
	{
		if (puzzle != null && puzzle.GetState() > 0)
		{
			return InteractiveCursorType.RUNES;
		}
		return InteractiveCursorType.DRAG;
	}

	protected override bool IsActiveRune()
	{
		return false;
	}

	public override bool IsDisplayed()
	{
		GameController instance = GameController.GetInstance();
		return instance.GetJournal().IsClosed() && !instance.GetInputsController().IsDragging();
	}

	public override void CheckClick()
	{
		if (this.IsDisplayed())
		{
			InputsController inputsController = GameController.GetInstance().GetInputsController();
			// A drag begins only while the puzzle state is 0 and the input reports the start of a
			// drag.
			if (puzzle.GetState() == 0 && inputsController.OnStartDrag())
			{
				inputsController.EnterDragUI(this);
			}
		}
	}

	public override void MoveElement(Vector3 targetPosition)
	{
		base.transform.position = targetPosition;
		rollMesh.transform.position = targetPosition;
	}

	public bool OnlyOneFrame()
	{
		return false;
	}

	public bool IsKeyRune()
	{
		return false;
	}

	public override bool TryOpenJournal()
	{
		return false;
	}

	public override ItemReceiver GetItemReceiver()
	{
		return null;
	}

	public override bool CanBeUsedByPlayer()
	{
		// Usable only while the puzzle state is 0, matching CheckClick.
		return puzzle.GetState() == 0;
	}

	public override bool DisplayCursor()
	{
		return false;
	}

	public override Vector3 GetCursorWorldPosition()
	{
		return base.transform.position;
	}
}
