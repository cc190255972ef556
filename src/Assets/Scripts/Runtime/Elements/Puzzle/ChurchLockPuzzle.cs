/*
 * A lock of four draggable buttons that opens the church door passed to Init. The solution is a
 * fixed drag target per button: 2, 0, 3 and 1 in array order. IsEnd checks it and stores a match
 * as state 1, and the door is forced open when the zoom-out ends. StartInteraction lays the
 * buttons out on the solution once solved, or resets each of them to target 0.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ChurchLockPuzzle : AbstractPuzzle
{
    public ChurchButtonPuzzle[] buttons;

    private AbstractInteractive churchDoor;
    

    public override void Init(AbstractInteractive result)
    {
        SetState(0);
        churchDoor = result;
        foreach(ChurchButtonPuzzle button in buttons)
        {
            button.Init(this);
        }
    }

    public override void Resume()
    {
    }

    public override void StartInteraction(HumanoidMove humanoid)
    {
        if (IsSolved())
        {
            // Indices 0 to 3 are used directly, so the array needs at least four buttons.
            buttons[0].ForceTarget(2);
            buttons[1].ForceTarget(0);
            buttons[2].ForceTarget(3);
            buttons[3].ForceTarget(1);
        }
        else
        {
            buttons[0].ForceTarget(0);
            buttons[1].ForceTarget(0);
            buttons[2].ForceTarget(0);
            buttons[3].ForceTarget(0);
        }
    }

    protected override void ResumePuzzleElementRunes()
    {
        LanguageController languageController = GameController.GetInstance().GetLanguageController();
        foreach (ChurchButtonPuzzle button in buttons)
        {
            // Registers each button's runes with the language of its own inscription.
            languageController.GetLanguageData(button.inscription.inscription.language).AddRunes(button.inscription.inscription);
        }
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
    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {
    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {
        if (IsSolved())
        {
            // Door state 1 is forced only after the zoom-out finishes.
            churchDoor.ForceState(1, false);
        }
    }

    public override bool IsEnd()
    {
        // On the first call where the targets match, state becomes 1 and true is returned. Every
        // later call returns false at once.
        if (IsSolved())
        {
            return false;
        }
        SetSolved(TestIfSolved());
        return IsSolved();
    }

	public bool TestIfSolved()
	{
		return buttons[0].GetCurrentDragTarget() == 2 && buttons[1].GetCurrentDragTarget() == 0 && buttons[2].GetCurrentDragTarget() == 3 && buttons[3].GetCurrentDragTarget() == 1;
	}

    public override void ClicOnElement(int elementId)
    {
    }

    public override void ForceElementState(int elementId, int newState)
    {
        // elementId indexes the buttons array directly.
        this.buttons[elementId].ForceTarget(newState);
    }

    public override bool ElementIsDisplayed(int elementId)
    {
        return true;
    }

    public bool IsSolved()
    {
        return GetState() > 0;
    }

    public void SetSolved(bool isSolved)
    {
        if (isSolved)
        {
            SetState(1);
            return;
        }
        SetState(0);
    }

    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        if (previousBrowser != null)
        {
            if (previousBrowser.GetBrowserId().Equals(this.GetInstanceID().ToString()))
            {
                return previousBrowser;
            }
        }
        ChurchButtonPuzzle target = buttons[0];
        // A single pad row holding the buttons.
        AbstractPadInteractive[][] padElements = { buttons };
        return new ZoomInteractiveBrowser(target, padElements, this.GetInstanceID());
    }

    public override int GetNbState()
    {
        return 2;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return ZoomInteractiveBrowser.GetDefaultRadarInteractives(buttons);
    }

    protected override AbstractRuneTip[] GetRuneTips()
    {
        return buttons;
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }
}
