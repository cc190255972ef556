/*
 * Base for zoomable puzzles: it declares the interaction, zoom and element hooks that subclasses
 * implement and holds the shared integer puzzle state plus the LookRune components found under
 * puzzleZoomRoot. InitRunes must run before ResumeRunes or HideRunes, since both iterate runes;
 * IsInit reports whether it has run.
 */
using UnityEngine;

public abstract class AbstractPuzzle : AbstractInteractiveState
{
	public Transform puzzleZoomRoot;
	protected LookRune[] runes;
	private int puzzleState;
	private bool isInit = false;

	public abstract void Init(AbstractInteractive result);

	public abstract void Resume();

	protected abstract void ResumePuzzleElementRunes();

	public abstract void StartInteraction(HumanoidMove humanoid);

	public abstract void StopInteraction(HumanoidMove humanoid);

	public abstract void LoopInteraction(HumanoidMove humanoid);

	public abstract void PhysicLoop();

	public abstract bool OnAction();

	public abstract void OnZoomCut(HumanoidMove humanoid);

	public abstract void OnUnZoomCut(HumanoidMove humanoid);

	public abstract void OnUnZoomEnd(HumanoidMove humanoid);

	public abstract bool IsEnd();

	public abstract void ClicOnElement(int elementId);

	public abstract void ForceElementState(int elementId, int newState);

	public abstract bool ElementIsDisplayed(int elementId);

	public abstract AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser);

	public abstract AbstractPadInteractive[] GetRadarInteractives();

	protected abstract AbstractRuneTip[] GetRuneTips();
	
	public abstract AbstractPadUI GetUIBrowser();

	public void InitRunes()
	{
		// Collects runes on puzzleZoomRoot and its active descendants, then initialises each
		// before the puzzle is marked initialised.
		this.runes = this.puzzleZoomRoot.GetComponentsInChildren<LookRune>();
		foreach (LookRune lookRune in this.runes)
		{
			lookRune.Init();
		}

		this.isInit = true;
	}

	public bool IsInit()
	{
		return this.isInit;
	}

	public void ResumeRunes()
	{
		foreach (LookRune lookRune in this.runes)
		{
			lookRune.Resume();
			lookRune.Activate(true);
		}
		// The puzzle's own runes are resumed and shown before the subclass resumes its element
		// runes.
		this.ResumePuzzleElementRunes();
	}

	public void HideRunes()
	{
		foreach (LookRune lookRune in this.runes)
		{
			lookRune.Activate(false);
		}
	}

	public override int GetState()
	{
		return this.puzzleState;
	}

	public void SetState(int newPuzzleState)
	{
		this.puzzleState = newPuzzleState;
	}

	public override bool IsOnAction()
	{
		return this.OnAction();
	}

	public override bool IsOnAnimation()
	{
		// The puzzle counts as animating exactly while OnAction reports true.
		return this.IsOnAction();
	}

	public void OpenJournal(AbstractRuneTip tips)
	{
		// Passes the selected tip together with the full list from GetRuneTips to the journal.
		LookInteractive.OpenJournal(tips, GetRuneTips());
	}
}
