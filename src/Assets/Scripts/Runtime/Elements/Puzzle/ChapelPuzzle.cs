/*
 * Runs the chapel puzzle, built from three rotating wheels and a lens socket and tied to a
 * procession of characters passed in at Init. Each interaction frame, LoopInteraction tests
 * whether the lens is set and the three wheels are solved. On success it stores state 1, disables
 * the wheel colliders and enables its own, so the solved inscription can be hovered and opened in
 * the journal. Zoom cuts snap the wheels to their solved or initial positions and hold the
 * procession in its wait state. StopInteraction takes the lens out and sends the procession on
 * with processionState. The class also serves as rune tooltip, bloom mask and pad element for the
 * solved inscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class ChapelPuzzle : AbstractPuzzle, AbstractRuneTip, AbstractPostEffectMaskMesh, LookElement, OverableUI, OverableInteractive, AbstractPadInteractive
{
    public ChapelWheelPuzzle[] wheels;
    public ChapelLensPuzzle lens;
    public GameObject[] objectsToDestroy;
    /// <summary>
    /// State given to the procession when the interaction stops; processionWaitState is forced on
    /// it at the zoom cut.
    /// </summary>
    public int processionState;
    public int processionWaitState;
    /// <summary>
    /// Inscription shown as a tooltip, and opened in the journal, once the puzzle is solved.
    /// </summary>
    public Inscription solvedInscription;
    public Operated lensOperated;
    public LookInteractive lookInteractive;

    /// <summary>
    /// First character of the procession; the others are reached through each follower field.
    /// </summary>
    private PNJ procession;
    private Collider solvedCollider;
    /// <summary>
    /// Frames after solving during which OnAction stays true.
    /// </summary>
    private int waitFrame;

    public override void Init(AbstractInteractive result)
    {
        SetState(0);
        // Each listed object is deactivated before Destroy, which Unity only carries out later in
        // the frame; null entries are skipped.
        foreach (GameObject gameObj in objectsToDestroy)
        {
            if (gameObj != null)
            {
                gameObj.gameObject.SetActive(false);
                Destroy(gameObj);
            }
        }
        foreach (ChapelWheelPuzzle wheel in wheels)
        {
            wheel.Init(this);
        }
        lens.Init(this);
        // The result passed to Init must be a PNJ, or the cast throws.
        procession = (PNJ)result;
        solvedCollider = GetComponent<Collider>();
        solvedCollider.enabled = false;
    }

    public override void Resume()
    {
        waitFrame = 0;
        lens.Resume();
    }

    public override void StartInteraction(HumanoidMove humanoid)
    {
        // Each interaction starts with the lens out of the socket and its collider on.
        lens.ForceState(false);
        lens.EnableCollider(true);
    }

    protected override void ResumePuzzleElementRunes()
    {
        LanguageController languageController = GameController.GetInstance().GetLanguageController();
        foreach (ChapelWheelPuzzle wheel in wheels)
        {
            foreach (Inscription inscription in wheel.inscriptions)
            {
                languageController.GetLanguageData(inscription.inscription.language).AddRunes(inscription.inscription);
            }
        }
    }

    public override void StopInteraction(HumanoidMove humanoid)
    {
        foreach (ChapelWheelPuzzle wheel in wheels)
        {
            wheel.EnableCollider(false);
        }
        solvedCollider.enabled = false;
        // The lens is taken out before its collider is set, so EnableCollider sees the hidden
        // lens.
        lens.ForceState(false);
        lens.EnableCollider(false);
        lensOperated.Loop();
        lensOperated.StopAction();
        procession.ChangeState(processionState, true, true);
        // Walks the follower chain from the head and resumes every character until a null follower
        // ends it.
        for (PNJ follower = procession; follower != null; follower = follower.follower)
        {
            follower.Resume();
        }
    }

    public override void LoopInteraction(HumanoidMove humanoid)
    {
        if (!IsSolved())
        {
            // The solution is re-tested every frame until it holds, then never again.
            SetSolved(TestIfSolved());
            if (IsSolved())
            {
                lookInteractive.ForceState(1, false);
                foreach (ChapelWheelPuzzle wheel in wheels)
                {
                    wheel.EnableCollider(false);
                }
                solvedCollider.enabled = true;
                // Set to 2, this same call brings it to 1, so OnAction stays true for the next
                // frame and turns false after it.
                waitFrame = 2;
            }
        }
        if (waitFrame > 0)
        {
            waitFrame--;
        }
        lens.Loop();
    }

    public override void PhysicLoop()
    {
    }

    public override bool OnAction()
    {
        // Busy while the lens mechanism runs, during the post-solve wait, or during the lens
        // element's own wait.
        return lensOperated.IsOnAction() || waitFrame > 0 || lens.IsOnAction();
    }

    public override void OnZoomCut(HumanoidMove humanoid)
    {
        if (IsSolved())
        {
            // Wheels are indexed 0 to 2 directly, so the array needs at least three entries.
            wheels[0].ForceSolve();
            wheels[1].ForceSolve();
            wheels[2].ForceSolve();
        }
        else
        {
            wheels[0].ForceInitial();
            wheels[1].ForceInitial();
            wheels[2].ForceInitial();
        }
        foreach (ChapelWheelPuzzle wheel in wheels)
        {
            // Wheels can be used only while unsolved; once solved, the puzzle's own collider takes
            // over.
            wheel.EnableCollider(!IsSolved());
        }
        solvedCollider.enabled = IsSolved();
        procession.ForceState(processionWaitState, false);
        procession.GetHumanoid().Stop(false, false, false);
    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {
    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {
    }

    public override bool IsEnd()
    {
        return false;
    }

    public bool TestIfSolved()
    {
        // Solved means the lens reports state 1 and each of the first three wheels reports itself
        // solved.
        return lens.GetState() == 1 && wheels[0].IsSolved() && wheels[1].IsSolved() && wheels[2].IsSolved();
    }

    public override void ClicOnElement(int elementId)
    {
    }

    public override void ForceElementState(int elementId, int newState)
	{
		// A negative id stands for the lens and places it; any other id is a wheel index whose
		// target is forced to newState.
		if (elementId < 0)
		{
			lens.ForceState(true);
			return;
		}
		wheels[elementId].ForceTarget(newState);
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

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        if (IsSolved())
        {
            GameController gameController = GameController.GetInstance();
            if (gameController.IsInGame())
            {
                UIController uiController = gameController.GetUIController();
                for (int i = 0; i < wheels.Length; i++)
                {
                    // For each wheel, blooms the rune mesh at that wheel's solvePosition index.
                    commandBuffer.DrawRenderer(wheels[i].runeMeshs[wheels[i].solvePosition], uiController.runeBloomMat);
                }
            }
        }
    }

    public bool OnlyOneFrame()
    {
        return false;
    }

    public int[] GetRunes()
    {
        return solvedInscription.inscription.runes;
    }

    public LanguageData GetLanguage()
    {
        return GameController.GetInstance().GetLanguageController().GetLanguageData(solvedInscription.inscription.language);
    }

    public LanguageType GetLanguageType()
    {
        return solvedInscription.inscription.language;
    }

    public Vector3 GetPosition()
    {
        // The tooltip of the solved inscription is anchored on the middle wheel.
        return wheels[1].GetPosition();
    }

    public string GetTranslation(I18nType type)
    {
        return solvedInscription.inscription.i18n.GetTranslation(type);
    }

    public InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.BUTTON;
	}
    
    public int GetInstanceId()
    {
        return GetInstanceID();
    }
    
    /// <summary>
    /// Leaving the solved inscription closes the tooltip, releases the UI focus and removes the
    /// bloom mask, undoing what OnEnter adds.
    /// </summary>
    public bool AutoExit(bool forceExit)
	{
		GameController gameController = GameController.GetInstance();
		gameController.GetUIController().toolTipUI.ExitRune(this);
		gameController.GetInputsController().ExitUI(this);
		PostEffectMaskRenderer.RemoveBloom(this);
		return true;
	}

	public void CheckClick()
	{
		if (GameController.GetInstance().GetInputsController().OnOpenJournalClic())
		{
			TryOpenJournal();
		}
	}

    public bool TryOpenJournal()
    {
        GameController gameController = GameController.GetInstance();
        // Only the solved inscription opens the journal, and only while the journal is closed and
        // nothing is being dragged.
        if (IsDisplayed() && IsSolved())
        {
            gameController.PlayGlobalSound("Play_journal_open", false);
            OpenJournal(this);
            gameController.GetUIController().toolTipUI.ExitRune(this);
            gameController.GetInputsController().ExitUI(this);
            return true;
        }
        return false;
    }

    public bool IsDisplayed()
	{
		GameController gameController = GameController.GetInstance();
		return gameController.GetJournal().IsClosed() && !gameController.GetInputsController().IsDragging();
	}

	public bool ForceCusorOn()
	{
		return false;
	}
    
    public LookInteractive GetLookInteractive()
    {
        return null;
    }
    
	public void OnEnter()
	{
		if (IsSolved())
		{
			GameController gameController = GameController.GetInstance();
			gameController.GetUIController().toolTipUI.EnterRune(this);
			gameController.GetInputsController().EnterUI(this);
			PostEffectMaskRenderer.AddBloom(this);
		}
	}

	public bool IsKeyRune()
	{
		return false;
	}

    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        if (previousBrowser != null)
        {
            // A browser whose id equals this instance id as a string is reused, so the current
            // selection survives refreshes.
            if (previousBrowser.GetBrowserId().Equals(this.GetInstanceID().ToString()))
            {
                return previousBrowser;
            }
        }
        ChapelLensPuzzle target = lens;
        // Three pad rows: the lens, the wheels, then the solved inscription.
        AbstractPadInteractive[][] padElements = { new AbstractPadInteractive[]{lens}, wheels, new AbstractPadInteractive[]{this} };        
        return new ZoomInteractiveBrowser(target, padElements, this.GetInstanceID());
    }

    public override int GetNbState()
    {
        return 2;
    }

    public void OnOver()
    {
        GameController.GetInstance().PlayGlobalSound("Play_world_rune_hover", true);
    }

	public Vector3 GetCursorScreenPosition(Camera camera)
	{
		return camera.WorldToScreenPoint(GetCursorWorldPosition());
	}

    public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover)
    {
        // Returns -1 with the largest priority value, whatever the player's position.
        priority = int.MaxValue;
        return -1f;
    }

    public AbstractSpot GetNewSpot(HumanoidMove humanoid)
    {
        return null;
    }

    public bool CanBeUsedByPlayer()
	{
		return GetState() > 0 && GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom();
	}

    public bool IsActivate()
    {
        return gameObject.activeSelf;
    }

    public Transform GetLookTransform()
    {
        return transform;
    }

    public OverableUI TryEnterUI(bool onSelect)
    {
        OnEnter();
        return this;
    }

    public PNJ GetFollowable()
    {
        return null;
    }

    public Vector3 GetCursorWorldPosition()
	{
		return transform.position + Vector3.up;
	}

	public bool DisplayCursor()
	{
		return false;
	}

	public ItemReceiver GetItemReceiver()
	{
		return null;
	}
    
    public bool InRadar()
    {
        return false;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        // The radar lists the first three wheels, the lens and the puzzle itself.
        return ZoomInteractiveBrowser.GetDefaultRadarInteractives(new AbstractPadInteractive[] { wheels[0], wheels[1], wheels[2], lens, this});
    }


    public SpeechLine GetSpeechLine()
    {
        return solvedInscription.inscription;
    }

    protected override AbstractRuneTip[] GetRuneTips()
    {
        // Once solved, only the full inscription gives a tooltip. Before that, each snapped wheel
        // gives its own.
        if (IsSolved())
        {
            return new AbstractRuneTip[] { this };
        }
        else
        {
            List<AbstractRuneTip> newList = new List<AbstractRuneTip>();
            foreach(ChapelWheelPuzzle wheel in wheels)
            {
                if (wheel.IsSnapped())
                {
                    newList.Add(wheel);
                }
            }
            return newList.ToArray();
        }
    }

    public bool SkipSeenTest()
    {
        return false;
    }

    public bool IsNear(Vector3 playerPosition, Vector3 playerDirection)
    {
        return false;
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    public bool IsRadarNew()
    {
        return false;
    }
}
