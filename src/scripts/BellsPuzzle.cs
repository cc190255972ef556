/*
 * Coordinates the bell buttons and three switches; whether it is solved is read from callSwitch's
 * state, while the puzzle's own state is set to 0 by Init. Resume restores the buttons, to a fixed
 * arrangement when solved and otherwise to each button's saved state, leaving them unclickable.
 * Buttons become clickable on the zoom cut only while unsolved and are disabled again on the
 * unzoom cut. Resume and the radar list index buttons 0 to 4, so at least five buttons are
 * expected.
 */
using System;
using UnityEngine;

public class BellsPuzzle : AbstractPuzzle
{
	public BellsButtonPuzzle[] buttons;
	public AbstractInteractive callSwitch;
	public AbstractInteractive wrongSwitch;
	public AbstractInteractive nopeSwitch;

	public override void Init(AbstractInteractive result)
	{
		this.SetState(0);
		foreach (BellsButtonPuzzle bellsButtonPuzzle in this.buttons)
		{
			bellsButtonPuzzle.Init(this);
		}
	}

	public override void Resume()
	{
		if (IsSolved())
		{
			// Solved arrangement as fixed target indexes; ForceTarget also writes each into the
			// button's saveButtonState.
			buttons[0].ForceTarget(1);
			buttons[1].ForceTarget(3);
			buttons[2].ForceTarget(4);
			buttons[3].ForceTarget(2);
			buttons[4].ForceTarget(4);
			foreach (BellsButtonPuzzle b in buttons)
			{
				b.SetClicable(false);
			}
		}
		else
		{
			foreach (BellsButtonPuzzle bellsButtonPuzzle in this.buttons)
			{
				// Each button's saveButtonState must be set here; it holds the target stored by
				// the last ForceTarget or QuitDrag.
				bellsButtonPuzzle.ForceTarget(bellsButtonPuzzle.saveButtonState.GetState());
				bellsButtonPuzzle.SetClicable(false);
			}
		}
	}

	public override void StartInteraction(HumanoidMove humanoid)
	{
	}

	protected override void ResumePuzzleElementRunes()
	{
	}

	public override void StopInteraction(HumanoidMove humanoid)
	{
	}

	public override void LoopInteraction(HumanoidMove humanoid)
	{
	}

	public override void PhysicLoop()
	{
	}

	public override bool OnAction()
	{
		return false;
	}

	public override void OnZoomCut(HumanoidMove humanoid)
	{
		// Solved is read once so every button gets the same clickability.
		bool solved = IsSolved();
		foreach (BellsButtonPuzzle bellsButtonPuzzle in this.buttons)
		{
			bellsButtonPuzzle.SetClicable(!solved);
		}
	}

	public bool IsSolved()
	{
		return callSwitch.GetState() > 0;
	}

	public override void OnUnZoomCut(HumanoidMove humanoid)
	{
		foreach (BellsButtonPuzzle bellsButtonPuzzle in this.buttons)
		{
			bellsButtonPuzzle.SetClicable(false);
		}
	}

	public override void OnUnZoomEnd(HumanoidMove humanoid)
	{
	}

	public override bool IsEnd()
	{
		return false;
	}

	public override void ClicOnElement(int elementId)
	{
	}

	public override void ForceElementState(int elementId, int newState)
	{
		this.buttons[elementId].ForceTarget(newState);
	}

	public override bool ElementIsDisplayed(int elementId)
	{
		return true;
	}

	public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
	{
		// Reuses the previous browser when its id matches this puzzle's instance id as a string.
		if (previousBrowser != null && previousBrowser.GetBrowserId().Equals(base.GetInstanceID().ToString()))
		{
			return previousBrowser;
		}
		// Buttons come first, then callSwitch, wrongSwitch and nopeSwitch; with 5 buttons the
		// switches sit at 5, 6 and 7.
		AbstractPadInteractive[] interactives = new AbstractPadInteractive[this.buttons.Length + 3];
		for (int i = 0; i < this.buttons.Length; i++)
		{
			interactives[i] = this.buttons[i];
		}
		interactives[this.buttons.Length] = this.callSwitch;
		interactives[this.buttons.Length + 1] = this.wrongSwitch;
		interactives[this.buttons.Length + 2] = this.nopeSwitch;
		// The first button is passed along with a single group holding all interactives.
		return new ZoomInteractiveBrowser(this.buttons[0], new AbstractPadInteractive[][]
		{
			interactives
		}, base.GetInstanceID());
	}

	public override int GetNbState()
	{
		return 2;
	}

	public override AbstractPadInteractive[] GetRadarInteractives()
	{
		return ZoomInteractiveBrowser.GetDefaultRadarInteractives(new AbstractPadInteractive[]
		{
			this.buttons[0],
			this.buttons[1],
			this.buttons[2],
			this.buttons[3],
			this.buttons[4],
			this.callSwitch,
			this.wrongSwitch,
			this.nopeSwitch
		});
	}

	protected override AbstractRuneTip[] GetRuneTips()
	{
		return new AbstractRuneTip[0];
	}
	
	public override AbstractPadUI GetUIBrowser()
	{
		return null;
	}
}
