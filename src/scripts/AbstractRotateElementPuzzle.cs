/*
 * Turns a puzzle element through nbPositions angular positions angleStep degrees apart as the
 * cursor is dragged along x, y or x+y. StartDrag records the cursor coordinate and starting angle;
 * LoopDrag and QuitDrag turn the cursor displacement into an angle, snap it near a position, and
 * apply it through the subclass's RotateElement. snapedPosition is -1 while the element rests
 * between positions, which makes IsSolved false. With loop the angle wraps at 360; without it the
 * angle is clamped between the first and last positions.
 */
using UnityEngine;

public abstract class AbstractRotateElementPuzzle : AbstractPuzzleElement, DragableUI
{
	public int nbPositions;
	public bool loop;
	public float rotationOffset;
	public int initialPosition;
	public int solvePosition;
	public float snapAngle;
	public float rotationSpeedRate;
	public int angleStep;
	public bool vertical;
	public bool diagonal;
	public bool forceOnExit;
	/// <summary>
	/// Index of the position the element is snapped to, or -1 while it rests between positions.
	/// </summary>
	protected int snapedPosition;
	private float pos1DIni;
	private float rotationIni;
	private int currentDragTarget;
	private int prevDragTarget;
	/// <summary>
	/// Throttles the new-target sound to at most one every 0.1 seconds while dragging.
	/// </summary>
	private float playSoundTimeLeft;

	public abstract void RotateElement(float angle);

	public abstract float GetCurrentRotation();

	public void InitDragElement(AbstractPuzzle newPuzzle)
	{
		this.InitPuzzleElement(newPuzzle);
		this.ForceInitial();
	}

	public void ForceInitial()
	{
		this.ForceTarget(this.initialPosition);
	}

	public void ForceSolve()
	{
		this.ForceTarget(this.solvePosition);
	}

	public void ForceTarget(int newTarget)
	{
		// Wraps the index, e.g. with 8 positions 10 becomes 2; snapedPosition below keeps the
		// unwrapped newTarget.
		this.currentDragTarget = newTarget % this.nbPositions;
		this.RotateElement(this.currentDragTarget * this.angleStep + this.rotationOffset);
		this.snapedPosition = newTarget;
		this.prevDragTarget = this.currentDragTarget;
	}

	public bool IsSolved()
	{
		return this.snapedPosition >= 0 && this.currentDragTarget == this.solvePosition;
	}

	public void StartDrag()
	{
		// With a mouse, an element left between positions is first snapped to the position below
		// its angle because the cast truncates: offset 0, step 45, angle 100 gives position 2.
		if (this.snapedPosition == -1 && GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE)
		{
			this.ForceTarget((int)((this.GetCurrentRotation() - this.rotationOffset) / this.angleStep));
		}
		this.pos1DIni = this.GetCursorPosition1D();
		this.rotationIni = this.GetCurrentRotation() - this.rotationOffset;
		// Brings the angle into [0, 360) and then into the range of valid positions.
		while (this.rotationIni < 0f)
		{
			this.rotationIni += 360f;
		}
		this.rotationIni %= 360f;
		this.rotationIni = Mathf.Clamp(this.rotationIni, 0f, this.angleStep * (this.nbPositions - 1));
		this.DragElement(false);
		this.PlaySound(SoundStateIdType.PUZZLE_SPIN_ELEBMENT_PLAY);
		this.playSoundTimeLeft = 0f;
		this.prevDragTarget = this.currentDragTarget;
	}

	public void LoopDrag(OverableUI targetUI, ItemReceiver targetItemReceiver)
	{
		int dragTarget = this.DragElement(false);
		if (this.playSoundTimeLeft > 0f)
		{
			this.playSoundTimeLeft -= Time.deltaTime;
		}
		if (dragTarget != -1 && dragTarget != this.prevDragTarget && this.playSoundTimeLeft <= 0f)
		{
			this.PlaySound(SoundStateIdType.PUZZLE_SPIN_ELEBMENT_NEW_TARGET);
			this.playSoundTimeLeft = 0.1f;
		}
		this.prevDragTarget = dragTarget;
	}

	public void QuitDrag(OverableUI targetUI, ItemReceiver targetItemReceiver)
	{
		this.currentDragTarget = this.DragElement(this.forceOnExit);
		this.prevDragTarget = this.currentDragTarget;
	}

	private int DragElement(bool forcePosition)
	{
		float cursorPosition1D = this.GetCursorPosition1D();
		// Moving the cursor toward smaller coordinates increases the angle: start angle 90, start
		// coordinate 500, cursor 480, rate 0.5 gives 100.
		float rotation = this.rotationIni + (this.pos1DIni - cursorPosition1D) * this.rotationSpeedRate;
		if (this.loop)
		{
			while (rotation < 0f)
			{
				rotation += 360f;
			}
			rotation %= 360f;
		}
		else
		{
			rotation = Mathf.Clamp(rotation, 0f, this.angleStep * (this.nbPositions - 1));
		}
		float snapMargin;
		// A forced exit with a non-mouse controller uses half a step as margin, so any angle snaps
		// to its nearest position.
		if (forcePosition && GameController.GetInstance().GetInputsController().GetControllerType() != InputsController.ControllerType.MOUSE)
		{
			snapMargin = this.angleStep * 0.5f;
		}
		else
		{
			snapMargin = this.snapAngle;
		}
		// Example with step 45 and snapAngle 5: angle 92 has remainder 2, so position 2 at 90;
		// angle 88 has remainder 43 ≥ 40, so position (1+1) % nbPositions, also 2.
		if (rotation % this.angleStep <= snapMargin)
		{
			this.snapedPosition = (int)(rotation / this.angleStep);
			rotation = (float)this.snapedPosition * this.angleStep;
		}
		else if (rotation % this.angleStep >= this.angleStep - snapMargin)
		{
			this.snapedPosition = ((int)(rotation / this.angleStep) + 1) % this.nbPositions;
			rotation = (float)this.snapedPosition * this.angleStep;
		}
		else
		{
			this.snapedPosition = -1;
		}
		this.RotateElement(rotation + this.rotationOffset);
		return this.snapedPosition;
	}

	private float GetCursorPosition1D()
	{
		Vector3 cursorPosition = GameController.GetInstance().GetInputsController().GetCursorPosition();
		if (this.diagonal)
		{
			return cursorPosition.x + cursorPosition.y;
		}
		if (this.vertical)
		{
			return cursorPosition.y;
		}
		return cursorPosition.x;
	}

	public int GetCurrentDragTarget()
	{
		return this.currentDragTarget;
	}

	public int GetInProgressDragTarget()
	{
		// While between positions prevDragTarget is -1, so the last committed target is reported
		// instead.
		if (this.prevDragTarget == -1)
		{
			return this.currentDragTarget;
		}
		return this.prevDragTarget;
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
		return this.nbPositions;
	}

	public AbstractDragBrowser GetOnDragBrowser()
	{
		// The browser receives the cursor distance for one step, negated, and the last index, or
		// -1 when the element loops.
		return new PuzzleRotateElementBrowser(this.vertical, this.diagonal, this, this.currentDragTarget, -this.angleStep / this.rotationSpeedRate, (!this.loop) ? (this.nbPositions - 1) : -1, GetInstanceID());
	}

	public Transform GetTransform()
	{
		return base.transform;
	}
}
