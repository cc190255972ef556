/*
 * Runs the melting stage, whose state counts powder launches and is raised by the balance puzzle.
 * Start below state 3 shows an error. At 3 or more it resets the state, plays the success and
 * launch animations, checks and clears the weight indicators, updates the alloy flags and sets
 * needQuit. Clear resets the state and the indicators. Once animations finish, needQuit makes
 * IsEnd true, and leaving the zoom plays Off and then starts a drop or pick action. Both clicks
 * refresh the balance lights.
 */
using UnityEngine;

public class TransmutationMeltingPuzzle : AbstractPuzzle
{
	public TransmutationMeltingButtonPuzzle startButton;
	public TransmutationMeltingClearButtonPuzzle clearButton;

	public Animator lightAnimator;
	public Animator alliageAnimator;
    public InvisibleSwitch[] weightsIndicators;
    public InvisibleSwitch alliageFlag;
    public ExternalState alliageDoorFlag;
    public InvisibleSwitch goodAlliageFlag;

    public TransmutationBalancePuzzle balancePuzzle;

    /// <summary>
    /// Set by each start or clear click and cleared only by StopAnimation; while it is set,
    /// OnAction is true.
    /// </summary>
    private bool waitAnimation;
	/// <summary>
	/// Set by a successful start. It drives IsEnd and the unzoom steps, and OnUnZoomEnd clears it.
	/// </summary>
	private bool needQuit;
    /// <summary>
    /// Worked out on a successful start and read when the unzoom ends to choose between dropping
    /// and picking up.
    /// </summary>
    private bool needDropAlliage;

    public override void Init(AbstractInteractive result)
	{
		SetState(0);

		startButton.Init(this);
		clearButton.Init(this);
        InitSound();
        Resume();
	}

	public override void Resume()
    {
		waitAnimation = false;
        needQuit = false;
		RefreshLights();
	}

    public override void StartInteraction(HumanoidMove humanoid)
    {
        needQuit = false;
    }

    protected override void ResumePuzzleElementRunes()
    {
		GameController.GetInstance().GetLanguageController().GetLanguageData(startButton.lookRune.inscription.inscription.language).AddRunes(startButton.lookRune.inscription.inscription);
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
        if (waitAnimation)
        {
            return true;
        }

        // Also busy until the alloy animator's layer-0 state reaches normalized time 1.
        return alliageAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
	}

    public override void OnZoomCut(HumanoidMove humanoid)
    {

    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {
        // After a successful start, leaving the zoom turns the alloy animation off.
        if (needQuit)
        {
            alliageAnimator.SetTrigger("Off");
        }
    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {
        // Starts the drop or pick action, then clears needQuit so it happens only once.
        if (needQuit)
        {
            if (needDropAlliage)
            {
                humanoid.StartAction(HumanoidActionType.DROP_ALLIAGE, null, false);
            }
            else
            {
                humanoid.StartAction(HumanoidActionType.PICK_ALLIAGE, null, false);
            }

            needQuit = false;
        }
    }

    public override bool IsEnd()
    {
        return needQuit && !IsOnAction();
    }

    public override void ClicOnElement(int elementId)
    {
		switch (elementId)
		{
			case 0: //Start
				waitAnimation = true;

				if (GetState() < 3)
				{
					lightAnimator.SetTrigger("Error");
                    PlaySound(0);
                }
				else
				{
					// Stays true only if every indicator was nonzero; an empty indicator array
					// leaves it true.
					bool goodAlliage = true;
					SetState(0);
					RefreshLights();
					lightAnimator.SetTrigger("Success");
					alliageAnimator.SetTrigger("Launch");
					PlaySound(1);

                    needQuit = true;

                    foreach (InvisibleSwitch switchInd in weightsIndicators)
					{
						if(switchInd.GetState() == 0)
						{
							goodAlliage = false;
						}

                        // Each indicator is reset right after it is checked.
                        switchInd.ForceState(0, false);
                    }

                    // If the alloy flag differs from the door flag, it is first aligned and the
                    // inventory redrawn for the current place.
                    needDropAlliage = alliageFlag.GetState() != alliageDoorFlag.GetState();
                    if (needDropAlliage)
                    {
                        GameController gameController = GameController.GetInstance();
                        alliageFlag.ForceState(alliageDoorFlag.GetState(), false);
                        gameController.GetUIController().inventoryUI.RefreshItems(true, true, gameController.GetPlaceController().GetCurrentPlace());
                    }  

                    // The alloy flag is then set opposite to the door flag. Example: alloy 1, door
                    // 0 means a drop is needed; alloy is aligned to 0, then set to 1.
                    if(alliageDoorFlag.GetState() == 0)
                    {
                        alliageFlag.ForceState(1, false);  
                    }
                    else
                    {
                        alliageFlag.ForceState(0, false);
                    }

					if(goodAlliage)
					{
						goodAlliageFlag.ForceState(1, false);
					}
					else
					{
						goodAlliageFlag.ForceState(0, false);
                    }
                }
                
                // With tryForceQuit false, this only redraws the lights; after the reset to state
                // 0 they all go dark.
                balancePuzzle.UpdateLights(false); //En dehors du else car forcé à la fin
                break;

            case 1: //Clear
                SetState(0);
                RefreshLights();
                waitAnimation = true;
                lightAnimator.SetTrigger("Empty");
                PlaySound(2);

                // Clearing also wipes every weight indicator.
                foreach (InvisibleSwitch switchInd in weightsIndicators)
                {
                    switchInd.ForceState(0, false);
                }

                balancePuzzle.UpdateLights(false);
                break;
		}
	}

    /// <summary>
    /// Passes the current state to the light animator as its State integer.
    /// </summary>
    public void RefreshLights()
    {
        lightAnimator.SetInteger("State", GetState());
    }

    /// <summary>
    /// newState is ignored; forcing an element just replays its click.
    /// </summary>
    public override void ForceElementState(int elementId, int newState)
    {
        ClicOnElement(elementId);
    }

    public override bool ElementIsDisplayed(int elementId)
    {
        return true;
    }

    /// <summary>
    /// Returns null when not zoomed, and reuses the previous browser if its id matches this
    /// instance. Otherwise it builds a single-row browser with start and clear, starting on start.
    /// </summary>
    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        if (!GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom())
        {
            return null;
        }

        if (previousBrowser != null)
        {
            if (previousBrowser.GetBrowserId().Equals(GetInstanceID().ToString()))
            {
                return previousBrowser;
            }
        }

        return new ZoomInteractiveBrowser(startButton, new AbstractPadInteractive[][] { new AbstractPadInteractive[] { startButton, clearButton } }, GetInstanceID());
    }

    public override int GetNbState()
    {
        return 2;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return ZoomInteractiveBrowser.GetDefaultRadarInteractives(new AbstractPadInteractive[] { startButton, clearButton });
    }

    /// <summary>
    /// The only place waitAnimation is cleared, which ends the busy period a click started.
    /// </summary>
    public void StopAnimation()
	{
		waitAnimation = false;
	}

	protected override AbstractRuneTip[] GetRuneTips()
    {
        return null;
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }
}
