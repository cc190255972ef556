/*
 * Shared base for the clickable or hoverable pieces inside a puzzle, implementing the look, hover,
 * UI and pad interfaces with fixed defaults: not in the radar, no spot, no followable, never near,
 * and a -1 interaction offset. InitPuzzleElement should run first: it stores the owning puzzle,
 * fetches that puzzle's LookInteractive and initialises sound, which later calls rely on.
 */
using UnityEngine;

public abstract class AbstractPuzzleElement : AbstractInteractiveState, LookElement, OverableUI, OverableInteractive, AbstractPadInteractive
{
	protected AbstractPuzzle puzzle;
	public int puzzleElementId;
	private LookInteractive lookInteractive;

	public abstract bool IsDisplayed();

	public abstract void CheckClick();

	public abstract bool TryOpenJournal();

	public abstract void OnEnter();

	public abstract bool AutoExit(bool forceExit);

	public abstract InteractiveCursorType GetCursorType();

	public abstract Vector3 GetCursorWorldPosition();

	public abstract bool CanBeUsedByPlayer();

	protected abstract bool IsActiveRune();

	public abstract bool DisplayCursor();

	public abstract ItemReceiver GetItemReceiver();

	public void InitPuzzleElement(AbstractPuzzle newPuzzle)
	{
		this.puzzle = newPuzzle;
		// Read from the puzzle's GameObject, so it is null if that object has no LookInteractive.
		this.lookInteractive = this.puzzle.GetComponent<LookInteractive>();
		this.InitSound();
	}

	public bool ForceCusorOn()
	{
		return false;
	}

	public LookInteractive GetLookInteractive()
	{
		return this.lookInteractive;
	}

	public int GetInstanceId()
	{
		return base.gameObject.GetInstanceID();
	}

	public Vector3 GetCursorScreenPosition(Camera camera)
	{
		return camera.WorldToScreenPoint(this.GetCursorWorldPosition());
	}

	public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover)
	{
		// Fixed sentinel values whatever the player's position: priority int.MaxValue and offset
		// -1.
		priority = int.MaxValue;
		return -1f;
	}

	public AbstractSpot GetNewSpot(HumanoidMove humanoid)
	{
		return null;
	}

	public bool IsActivate()
	{
		return base.gameObject.activeSelf;
	}

	public Transform GetLookTransform()
	{
		return base.transform;
	}

	public OverableUI TryEnterUI(bool onSelect)
	{
		// Runs the subclass's OnEnter and reports the element itself as the entered UI.
		this.OnEnter();
		return this;
	}

	public PNJ GetFollowable()
	{
		return null;
	}
	public void OnOver()
	{
		// Hover sound plays only while displayed, with a rune-specific sound for active runes.
		if (this.IsDisplayed())
		{
			if (this.IsActiveRune())
			{
				GameController.GetInstance().PlayGlobalSound("Play_world_rune_hover", true);
			}
			else
			{
				GameController.GetInstance().PlayGlobalSound("Play_world_hover", true);
			}
		}
	}

	public override bool IsOnAnimation()
	{
		return this.IsOnAction();
	}

	public bool InRadar()
	{
		return false;
	}

	public bool SkipSeenTest()
	{
		return false;
	}

	public bool IsNear(Vector3 playerPosition, Vector3 playerDirection)
	{
		return false;
	}

	public bool IsRadarNew()
	{
		return false;
	}
}
