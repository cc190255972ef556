/*
 * Makes an object the player walks to and views closely, handing nearly all of its state,
 * interaction, zoom and pad browsing to an AbstractPuzzle component on the same GameObject. Init
 * must run before any other member, because it fetches that puzzle. The zoom callbacks show the
 * puzzle's runes when the close view starts and hide them when it ends. While the puzzle is on
 * action, the spot becomes a transition and escape is refused. The static OpenJournal turns rune
 * tips into journal speech lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class LookInteractive : AbstractStatefullInteractive
{
    public InteractionSpot interactionSpot;
    public AbstractInteractive resultInteractive;
    public InteractionPadInfo padInfos;

    /// <summary>
    /// Fetched in Init from this GameObject; every puzzle-backed member below dereferences it, so
    /// they all need Init to have run and the component to exist.
    /// </summary>
    private AbstractPuzzle puzzle;

    public override void Init()
    {
        // Caches the nearest parent Place for GetPlace.
        SearchPlace();
        // Its own collider only: the puzzle elements keep theirs while it is seen close
        colliders = new Collider[] { GetComponent<Collider>() };
        puzzle = GetComponent<AbstractPuzzle>();
        // The puzzle gets resultInteractive first; its runes are set up only when it still reports
        // itself as not initialised afterwards.
        puzzle.Init(resultInteractive);
        if (!puzzle.IsInit())
        {
            puzzle.InitRunes();
        }
    }

    /// <summary>
    /// Nothing is done per frame here; the puzzle is driven through PhysicLoop and LoopInteraction
    /// instead.
    /// </summary>
    public override void Loop()
    {
    }

    public override void PhysicLoop()
    {
        puzzle.PhysicLoop();
    }

    public override void Resume()
    {
        puzzle.Resume();
    }

    public override void PrepareInteraction(HumanoidMove humanoid)
    {
    }

    public override void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
    {
        puzzle.StartInteraction(humanoid);
    }

    public override void StopInteraction(HumanoidMove humanoid)
    {
        puzzle.StopInteraction(humanoid);
    }

    public override void LoopInteraction(HumanoidMove humanoid)
    {
        puzzle.LoopInteraction(humanoid);
    }

    public override bool ForceTransition(HumanoidMove humanoid)
    {
        // Uses the humanoid's own action flag, not the puzzle's.
        return humanoid.IsOnAction();
    }

    public override bool ForceQuit(HumanoidMove humanoid)
    {
        // The interaction is left as soon as the puzzle reports its end.
        return puzzle.IsEnd();
    }

    public override bool ForcePlayerToRun()
    {
        return false;
    }

    public override bool ForcePlayerToWalk()
    {
        return false;
    }

    public override bool IsOnAction()
    {
        return puzzle.OnAction();
    }

    public override bool IsEndInteraction(HumanoidMove humanoid)
    {
        return true;
    }

    public override int GetState()
    {
        return puzzle.GetState();
    }

    public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
    {
        return interactionSpot.GetCopy(this, 180, humanoid);
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.ACTION;
    }

    public override SpotType GetSpotType()
    {
        // The same puzzle flag drives CanBeEscaped, so a transition spot cannot be escaped.
        if (IsOnAction())
        {
            return SpotType.TRANSITION;
        }
        return SpotType.LOOK;
    }

    public override bool CanBeUsed(HumanoidMove humanoid)
    {
        return true;
    }

    public override int GetNbState()
    {
        return puzzle.GetNbState();
    }

    public override void ForceState(int newState, bool allowTransition)
    {
        // allowTransition is ignored; the state goes straight to the puzzle.
        puzzle.SetState(newState);
    }

    public void OpenJournal(AbstractRuneTip tip)
    {
        puzzle.OpenJournal(tip);
    }

    public static void OpenJournal(AbstractRuneTip tip, AbstractRuneTip[] tips)
    {
        // Without a tips array the journal gets tip alone, or nothing at all when tip is also
        // null; in that case the last index passed is -1.
        if (tips == null)
        {
            tips = tip == null ? new AbstractRuneTip[0] : new AbstractRuneTip[] { tip };
        }
        SpeechLine[] speechLines = new SpeechLine[tips.Length];
        int speechLineId = 0;
        // Example: tips [a, b, c] with tip b gives lines [a, b, c], opened at index 1 with last
        // index 2; if tip is not among the tips, the index stays 0.
        for (int i = 0; i < tips.Length; i++)
        {
            speechLines[i] = tips[i].GetSpeechLine();
            if (tips[i] == tip)
            {
                speechLineId = i;
            }
        }
        GameController.GetInstance().GetJournal().OpenJournal(speechLines, speechLineId, speechLines.Length - 1, null, true, null, JournalPnjRappelType.PNJ);
    }

    public override bool OpenKeys()
    {
        return false;
    }

    public override void LookAtInteractive(HumanoidMove humanoid)
    {
        humanoid.LookToward(GetLookDirection(humanoid));
    }

    public override Vector3 GetLookDirection(HumanoidMove humanoid)
    {
        // Looking along -forward points the humanoid at the object when it stands on the object's
        // forward side.
        return -transform.forward;
    }

    public override bool IsPlayerOnAction()
    {
        return false;
    }

    public override bool ReUse()
    {
        return false;
    }

    public override bool IsReady()
    {
        return true;
    }

    public override Vector3 GetTargetPosition()
    {
        return transform.position;
    }

    public override void OnZoomCut(HumanoidMove humanoid)
    {
        // The runes are resumed before the puzzle's own zoom callback runs, and on unzoom they are
        // hidden before it.
        puzzle.ResumeRunes();
        puzzle.OnZoomCut(humanoid);
    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {
        puzzle.HideRunes();
        puzzle.OnUnZoomCut(humanoid);
    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {
        puzzle.OnUnZoomEnd(humanoid);
    }

    public override void OnChangeCamera(AbstractZoneCamera newCamera)
    {
        // Toggles only the single collider set in Init, together with the colliderEnabled flag
        // read by CanBeUsedByPlayer, depending on whether the spot works with the new camera.
        EnableColliders(interactionSpot.CanBeUsedOnCamera(newCamera));
    }

    public override void IsOverMouse()
    {
    }

    public override void OnOver()
    {
        GameController.GetInstance().PlayGlobalSound("Play_world_hover", true);
    }

    public override bool IsCinematic()
    {
        return false;
    }

    public override bool NeedLookOnCinematic()
    {
        return true;
    }

    public override void SearchPlaceToLoad(HashSet<PlaceId> linkedPlace)
    {
        // Only a cut-off camera adds a place, namely its target loader's level and place id; the
        // set drops repeats.
        if (interactionSpot.interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF)
        {
            linkedPlace.Add(new PlaceId(interactionSpot.interactiveCamera.targetZoneLoader.level, interactionSpot.interactiveCamera.targetZoneLoader.placeId));
        }
    }

    public override bool CanBeEscaped()
    {
        return !IsOnAction();
    }

    public override bool ToSave()
    {
        return true;
    }

    public override int GetDefaultState()
    {
        return 0;
    }

    public override bool NeedInteraction()
    {
        return true;
    }

    public override InteractiveCursorType GetAimCursor()
    {
        return InteractiveCursorType.MOVE;
    }

    public override void OnItem(ItemDefinition item)
    {
    }

    public override void OnDragOver()
    {
    }

    public override bool CanReceiveItem()
    {
        return false;
    }

    public override void Hide()
    {
    }

    public override bool CanBeUsedByPlayer()
    {
        // colliderEnabled starts false, so the player can use this only after OnChangeCamera has
        // enabled it; the zoom browser skips elements for which this returns false.
        return colliderEnabled;
    }

    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        return puzzle.GetRefreshedBrowser(previousBrowser);
    }

    public override PNJ GetFollowable()
    {
        return null;
    }

    protected override InteractionPadInfo GetPadInfos()
    {
        return padInfos;
    }

    public override OverableUI TryEnterUI(bool onSelect)
    {
        // Seen close, the pointer reaches its puzzle, as the solved chapel's inscription
        AbstractPadInteractive padPuzzle = puzzle as AbstractPadInteractive;
        // Returns null when the puzzle is not a pad interactive or the close zoom is not active,
        // so no UI is entered.
        if (padPuzzle != null && GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom())
        {
            return padPuzzle.TryEnterUI(onSelect);
        }
        return null;
    }

    public override bool DisplayCursor()
    {
        return true;
    }

    public override ItemReceiver GetItemReceiver()
    {
        return null;
    }

    public override bool InRadar()
    {
        // The object is in the radar only when padInfos lists at least one distance.
        return padInfos.dists.Length != 0;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return puzzle.GetRadarInteractives();
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return puzzle.GetUIBrowser();
    }

    public override bool IsRadarNew()
    {
        // State 0 is also GetDefaultState, so a puzzle still in its default state shows as new in
        // the radar.
        return GetState() == 0;
    }

    public override void FlagHasBeenUsed()
    {
    }

    public override bool HasBeenFlagUsed()
    {
        return false;
    }
}
