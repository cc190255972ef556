/*
 * Moves a puzzle element between a fixed set of target transforms by following the cursor's
 * vertical screen position. StartDrag projects every target to a screen y cached in targets1D;
 * LoopDrag and QuitDrag then call DragElement to snap to a target or slide between them, and
 * QuitDrag settles on the nearest target if the cursor rests between snap zones. The chosen index
 * is the element's state and, when saveButtonState is set, is copied into it by ForceTarget and
 * QuitDrag. targets1D must be filled (by StartDrag or GetOnDragBrowser) before DragElement or
 * QuitDrag reads it.
 */
using UnityEngine;


public abstract class AbstractDragElementPuzzle : AbstractPuzzleElement, DragableUI
{
	public Transform[] targets;
	public int initialDragTarget;
	/// <summary>
	/// A negative value selects nearest-target mode; otherwise it is the screen distance within
	/// which the element snaps to a target, with free interpolation elsewhere.
	/// </summary>
	public float targetSnap;
	public AbstractInteractive saveButtonState;

	private float[] targets1D;
	private int currentDragTarget;
	private int prevDragTarget;

	public abstract void MoveElement(Vector3 targetPosition);

	public void InitDragElement(AbstractPuzzle newPuzzle)
	{
		this.InitPuzzleElement(newPuzzle);
		this.ForceTarget(this.initialDragTarget);
	}

	public void ForceTarget(int newTarget)
	{
		// Clamping keeps any index valid: with 5 targets, 7 becomes 4 and -1 becomes 0.
		this.currentDragTarget = Mathf.Clamp(newTarget, 0, this.targets.Length - 1);
		this.prevDragTarget = this.currentDragTarget;
		this.MoveElement(this.targets[this.currentDragTarget].position);
		if (saveButtonState != null)
		{
			this.saveButtonState.ForceState(this.GetState(), false);
		}
	}

	public void StartDrag()
	{
		this.ComputeTargets1D();
		this.DragElement();
		this.PlaySound(SoundStateIdType.PUZZLE_SPIN_ELEBMENT_PLAY);
		// Reset after the first DragElement so the first LoopDrag plays the new-target sound only
		// if the cursor left the committed target.
		this.prevDragTarget = this.currentDragTarget;
	}

	private void ComputeTargets1D()
	{
		Camera camera = GameController.GetInstance().GetCameraController().GetCamera();
		this.targets1D = new float[this.targets.Length];
		for (int i = 0; i < this.targets.Length; i++)
		{
			this.targets1D[i] = camera.WorldToScreenPoint(this.targets[i].position).y;
		}
	}

	public void LoopDrag(OverableUI targetUI, ItemReceiver targetItemReceiver)
	{
		int dragTarget = this.DragElement();
		if (dragTarget != -1 && dragTarget != this.prevDragTarget)
		{
			this.PlaySound(SoundStateIdType.PUZZLE_SPIN_ELEBMENT_NEW_TARGET);
		}
		// In snap mode this may become -1 while the cursor is between snap zones; nearest mode
		// never returns -1, so its lookup by prevDragTarget stays in range.
		this.prevDragTarget = dragTarget;
	}

	public void QuitDrag(OverableUI targetUI, ItemReceiver targetItemReceiver)
	{
		this.currentDragTarget = this.DragElement();
		// -1 means the element was interpolating; pick the target whose screen y is closest to the
		// cursor, ties going to the lower index because the comparison is strict.
		if (this.currentDragTarget == -1)
		{
			float y = GameController.GetInstance().GetInputsController().GetCursorPosition().y;
			this.currentDragTarget = 0;
			for (int i = 1; i < this.targets.Length; i++)
			{
				if (Mathf.Abs(this.targets1D[i] - y) < Mathf.Abs(this.targets1D[this.currentDragTarget] - y))
				{
					this.currentDragTarget = i;
				}
			}
			this.MoveElement(this.targets[this.currentDragTarget].position);
		}
		this.prevDragTarget = this.currentDragTarget;
		if (saveButtonState != null)
		{
			this.saveButtonState.ForceState(this.GetState(), false);
		}
	}

	private int DragElement()
	{
		float y = GameController.GetInstance().GetInputsController().GetCursorPosition().y;
		if (this.targetSnap < 0f)
		{
			// Starts from the previous target so another target wins only when strictly closer,
			// and the element is moved only when the target changes.
			float nearestDist = Mathf.Abs(this.targets1D[this.prevDragTarget] - y);
			int nearest = this.prevDragTarget;
			for (int i = 0; i < this.targets.Length; i++)
			{
				if (Mathf.Abs(this.targets1D[i] - y) < nearestDist)
				{
					nearestDist = Mathf.Abs(this.targets1D[i] - y);
					nearest = i;
				}
			}
			if (nearest != this.prevDragTarget)
			{
				this.MoveElement(this.targets[nearest].position);
			}
			return nearest;
		}
		else
		{
			for (int j = 0; j < this.targets.Length; j++)
			{
				// The first target in array order within targetSnap wins.
				if (Mathf.Abs(this.targets1D[j] - y) <= this.targetSnap)
				{
					this.MoveElement(this.targets[j].position);
					return j;
				}
			}
			// Example: first target at screen y 100, last at 300, cursor at 150 gives progress
			// 0.25, so the element sits a quarter of the way between their world positions and -1
			// is returned.
			float progress = (y - this.targets1D[0]) / (this.targets1D[this.targets1D.Length - 1] - this.targets1D[0]);
			if (progress <= 0f)
			{
				this.MoveElement(this.targets[0].position);
				return 0;
			}
			if (progress >= 1f)
			{
				this.MoveElement(this.targets[this.targets.Length - 1].position);
				return this.targets.Length - 1;
			}
			this.MoveElement(Vector3.Lerp(this.targets[0].position, this.targets[this.targets.Length - 1].position, progress));
			return -1;
		}
	}

	public int GetCurrentDragTarget()
	{
		return this.currentDragTarget;
	}

	public override int GetState()
	{
		return this.currentDragTarget;
	}

	public override bool IsOnAction()
	{
		return false;
	}

	public override int GetNbState()
	{
		return this.targets.Length;
	}

	public AbstractDragBrowser GetOnDragBrowser()
	{
		// Recomputed so the browser receives screen positions for the current camera.
		this.ComputeTargets1D();
		return new PuzzleDragElementBrowser(true, this, this.currentDragTarget, this.targets1D, GetInstanceID());
	}

	public Transform GetTransform()
	{
		return base.transform;
	}
}
