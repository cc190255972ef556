/*
 * Runs a two-state switch (0 off, 1 on) that the player never uses directly. It turns on in three
 * ways: Loop polls condition lists, PhysicLoop checks for a box overlap with the PNJ layer, and
 * other code can call Trigger. When autoReset is set, the condition polling and ForceState are
 * skipped. In that case PhysicLoop copies the triggered flag into the state and then clears it, so
 * the switch stays on only while something triggers it again before each physics step. Each
 * off-to-on change goes through TryPlayStringer, which plays a music stinger at once or after a
 * countdown run in Loop. While on with stopAttack set, Loop cancels any attack in progress.
 */
using AK.Wwise;
using UnityEngine;

public class InvisibleSwitch : AbstractStatefullInteractive
{
    /// <summary>
    /// When true, the switch is driven only by triggering each physics step; the condition lists
    /// are never read and ForceState has no effect.
    /// </summary>
    public bool autoReset;
    /// <summary>
    /// Used only while on and not autoReset; the switch turns off when every entry is valid. An
    /// empty array never turns it off.
    /// </summary>
    public AbstractInteractiveState.OperatedOperation[] resetConditions;
    /// <summary>
    /// Every entry must be valid to turn the switch on, both in Loop and at Resume when
    /// checkAatResume is set. An empty array never turns it on.
    /// </summary>
    public AbstractInteractiveState.OperatedOperation[] activateConditions;
    /// <summary>
    /// When true, Resume recomputes the on state from activateConditions instead of keeping the
    /// current value.
    /// </summary>
    public bool checkAtResume;

    //cinematic setting
    public AbstractInteractive playerCinematic;
    /// <summary>
    /// Read by Trigger: halts the player's humanoid before the cinematic starts.
    /// </summary>
    public bool forceStopPlayer;
    /// <summary>
    /// Read by Trigger: the whole trigger is ignored unless the player stands in a FollowSpot that
    /// reports it is in position.
    /// </summary>
    public bool onlyIfPlayerFollow;

    //pick setting
    public bool ifPNJ;

    //pnj detection
    public bool killIfHit;
    /// <summary>
    /// Passed to the CaughtSpot that Trigger puts the player into when killIfHit is set.
    /// </summary>
    public BlinkType killBlinkType;
    private BoxCollider boxCollider;
    /// <summary>
    /// Holds a layer mask bit value from LayerMask.GetMask, not a layer index, so it can go
    /// straight into Physics.CheckBox.
    /// </summary>
    private int pnjLayer;

    //Stop attack
    public bool stopAttack;

    //sound setting
    public StringerType stringer;
    public enum StringerType
    {
        NONE, EVENT, SUCCESS, PANORAMA, ENCEINTE, MONSTER, PORTE_FIN
    }
    /// <summary>
    /// Delay in seconds before the stinger plays; exactly zero plays it in the same call.
    /// </summary>
    public float stringerDelay;

    /// <summary>
    /// The saved on/off state that GetState reports.
    /// </summary>
    private bool activated;
    /// <summary>
    /// Set by Trigger or the PNJ overlap and cleared at the end of every PhysicLoop; autoReset
    /// copies it into activated.
    /// </summary>
    private bool triggered;
    /// <summary>
    /// Countdown for a pending stinger; a positive value means one is waiting to play.
    /// </summary>
    public float stringerDelayLeft;

    public override void Init()
    {
        // May be null; PhysicLoop skips the PNJ check in that case.
        boxCollider = GetComponent<BoxCollider>();
        pnjLayer = LayerMask.GetMask("PNJ");
        activated = false;
        triggered = false;
        stringerDelayLeft = 0;
        InitSound();
    }

    public override void Resume()
    {
        // Any trigger recorded before the resume is dropped.
        triggered = false;
        if (checkAtResume)
        {
            // Starts true only if there is at least one condition, then drops to false at the
            // first invalid one. For example, two conditions with the second one invalid gives
            // false, and no conditions also gives false.
            activated = activateConditions.Length > 0;
            foreach (AbstractInteractiveState.OperatedOperation condition in activateConditions)
            {
                if (!condition.IsValid())
                {
                    activated = false;
                    break;
                }
            }
        }
        // Any stinger still counting down is cancelled on resume.
        stringerDelayLeft = 0;
    }

    public override void Loop()
    {
        if (!autoReset)
        {
            if (activated)
            {
                // Same all-valid rule as activation: with three reset conditions, all three must
                // pass in the same frame to turn the switch off.
                bool valid = resetConditions.Length > 0;
                foreach (AbstractInteractiveState.OperatedOperation condition in resetConditions)
                {
                    if (!condition.IsValid())
                    {
                        valid = false;
                        break;
                    }
                }
                if (valid)
                {
                    activated = false;
                }
            }
            else
            {
                bool valid = activateConditions.Length > 0;
                foreach (AbstractInteractiveState.OperatedOperation condition in activateConditions)
                {
                    if (!condition.IsValid())
                    {
                        valid = false;
                        break;
                    }
                }
                if (valid)
                {
                    // TryPlayStringer only acts while activated is still false, so it must run
                    // before the flag is set; swapping the two lines would never play the stinger.
                    TryPlayStringer();
                    activated = true;
                }
            }
        }

        // Counts down in frame time and plays once when crossing zero. For example, a delay of 0.5
        // with deltaTime 0.2 goes 0.3, 0.1, then -0.1, and plays on the third frame.
        if (stringerDelayLeft > 0)
        {
            stringerDelayLeft -= Time.deltaTime;
            if (stringerDelayLeft <= 0)
            {
                PlayStringer();
            }
        }

        if (stopAttack && activated)
        {
            GameController gameController = GameController.GetInstance();
            DetectionHaloUI detection = gameController.GetUIController().detectionHaloUI;
            // Acts only while the detection halo reports an attack: it resumes the halo and calls
            // StopAttack on each PNJ of the current place, every frame this stays true.
            if (detection.IsOnAttack())
            {
                detection.Resume();
                foreach (PNJ pnj in gameController.GetPlaceController().GetCurrentPlace().GetPnjs())
                {
                    pnj.StopAttack();
                }
            }
        }
    }

    public override void PhysicLoop()
    {
        if (ifPNJ && boxCollider != null)
        {
            // Tests a box at the collider's center offset, with half the collider size as
            // half-extents and the object's rotation, against the PNJ layer only.
            if (Physics.CheckBox(transform.position + boxCollider.center, boxCollider.size * 0.5f, transform.rotation, pnjLayer))
            {
                TryPlayStringer();
                activated = true;
                triggered = true;
            }
        }
        if (autoReset)
        {
            // With autoReset the state follows this step's triggering only; a Trigger call that is
            // not repeated before the next physics step turns the switch off again.
            activated = triggered;
        }
        // Cleared every physics step, so triggered never lasts past one PhysicLoop.
        triggered = false;
    }

    public override int GetState()
    {
        if (activated)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    
    public override bool IsOnAction()
    {
        return false;
    }

    public void Trigger()
    {
        PlayerController playerController = GameController.GetInstance().GetPlayerController();
        HumanoidMove humanoid = playerController.GetHumanoid();
        // The spot type is compared exactly with GetType, so a subclass of FollowSpot does not
        // pass; the cast is safe only because of that check.
        if (!onlyIfPlayerFollow || (humanoid.GetCurrentSpot().GetType().Equals(typeof(FollowSpot)) && ((FollowSpot)humanoid.GetCurrentSpot()).IsInPosition()))
        {
            // The cinematic starts only on the off-to-on edge, and not if the player is already in
            // one.
            if (!activated && playerCinematic != null && !playerController.IsOnCinematic())
            {
                if (forceStopPlayer)
                {
                    playerController.GetHumanoid().Stop(false, false, true);
                }
                playerController.LaunchCinematic(playerCinematic, false);
            }
            // Sound index 0 plays only on the off-to-on edge, and only if any sound events are set
            // up.
            if (!activated && soundEvents.Length > 0)
            {
                PlaySound(0);
            }
            // Puts the player into a CaughtSpot at this switch's position unless already caught,
            // releasing any anchor first so the spot change is not blocked by it.
            if (killIfHit && !humanoid.GetCurrentSpot().GetType().Equals(typeof(CaughtSpot)))
            {
                if (humanoid.HasAnchor())
                {
                    humanoid.QuitAnchor();
                }
                humanoid.ChangeSpot(new CaughtSpot(transform.position, killBlinkType), false);
            }
            // Called again on every trigger, but it only acts while still off, so the stinger
            // plays once per activation.
            TryPlayStringer();
            activated = true;
            triggered = true;
        }
    }

    /// <summary>
    /// Does nothing if already on; otherwise plays at once for a zero delay or arms the countdown
    /// that Loop runs.
    /// </summary>
    private void TryPlayStringer()
    {
        if (!activated)
        {
            if (stringerDelay == 0)
            {
                PlayStringer();
            }
            else
            {
                stringerDelayLeft = stringerDelay;
            }
        }
    }

    private void PlayStringer()
    {
        // NONE has no case, so it plays nothing; each other value sends its own stinger name to
        // the place controller.
        switch (stringer)
        {
            case StringerType.EVENT:
                GameController.GetInstance().GetPlaceController().PlayStringer("Evenement");
                break;
            case StringerType.SUCCESS:
                GameController.GetInstance().GetPlaceController().PlayStringer("Succes");
                break;
            case StringerType.PANORAMA:
                GameController.GetInstance().GetPlaceController().PlayStringer("Panorama");
                break;
            case StringerType.ENCEINTE:
                GameController.GetInstance().GetPlaceController().PlayStringer("Enceinte_stinger");
                break;
            case StringerType.MONSTER:
                GameController.GetInstance().GetPlaceController().PlayStringer("Monstre");
                break;
            case StringerType.PORTE_FIN:
                GameController.GetInstance().GetPlaceController().PlayStringer("N5_summitDoor");
                break;
        }
    }

    public override int GetNbState()
    {
        return 2;
    }

    /// <summary>
    /// Ignored under autoReset; otherwise only 1 means on, so a value such as 2 turns the switch
    /// off.
    /// </summary>
    public override void ForceState(int newState, bool allowTransition)
    {
        if (!autoReset)
        {
            activated = newState == 1;
        }
    }

    /// <summary>
    /// The interaction callbacks here do nothing, since CanBeUsed and CanBeUsedByPlayer both return
    /// false.
    /// </summary>
    public override void PrepareInteraction(HumanoidMove humanoid)
    {
    }

    public override void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
    {
    }

    public override void StopInteraction(HumanoidMove humanoid)
    {
    }

    public override void LoopInteraction(HumanoidMove humanoid)
    {
    }

    public override bool ForceTransition(HumanoidMove humanoid)
    {
        return true;
    }

    public override bool ForceQuit(HumanoidMove humanoid)
    {
        return true;
    }

    public override bool IsEndInteraction(HumanoidMove humanoid)
    {
        return true;
    }

    public override bool ForcePlayerToRun()
    {
        return false;
    }

    public override bool ForcePlayerToWalk()
    {
        return false;
    }

    public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
    {
        return null;
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.MOVE;
    }

    public override SpotType GetSpotType()
    {
        return SpotType.WALK;
    }

    public override bool CanBeUsed(HumanoidMove humanoid)
    {
        return false;
    }

    public override bool OpenKeys()
    {
        return false;
    }

    public override void LookAtInteractive(HumanoidMove humanoid)
    {
    }

    public override Vector3 GetLookDirection(HumanoidMove humanoid)
    {
        return humanoid.transform.forward;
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
        return false;
    }

    public override Vector3 GetTargetPosition()
    {
        return Vector3.zero;
    }

    public override void OnZoomCut(HumanoidMove humanoid)
    {
    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {
    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {
    }

    public override void IsOverMouse()
    {
    }

    public override void OnOver()
    {
    }

    public override void OnChangeCamera(AbstractZoneCamera newCamera)
    {
    }

    public override bool IsCinematic()
    {
        return false;
    }

    public override bool NeedLookOnCinematic()
    {
        return false;
    }

    public override void SearchPlaceToLoad(System.Collections.Generic.HashSet<PlaceId> linkedPlace)
    {
    }

    public override bool CanBeEscaped()
    {
        return false;
    }

    /// <summary>
    /// Reported as a saved object, unlike PickInteractive, so its on/off state goes through the
    /// save path.
    /// </summary>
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
        return false;
    }

    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        return null;
    }

    public override PNJ GetFollowable()
    {
        return null;
    }

    protected override InteractionPadInfo GetPadInfos()
    {
        return null;
    }

    public override OverableUI TryEnterUI(bool onSelect)
    {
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
        return false;
    }

    /// <summary>
    /// Returns a new empty array rather than null, so callers can loop over it without a check.
    /// </summary>
    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return new AbstractPadInteractive[0];
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    public override bool IsRadarNew()
    {
        return false;
    }

    public override void FlagHasBeenUsed()
    {
    }

    public override bool HasBeenFlagUsed()
    {
        return false;
    }
}
