/*
 * Makes a scene object that the player uses to step through a set of states, with an optional
 * animator showing each one. Init sets the starting state, and Resume restores the state through
 * an optional state computer. StartInteraction starts the humanoid's action and then moves to the
 * next state, either from the computer or by counting up and wrapping at nbState. ForceState keeps
 * the animator's "State" integer equal to currentState. While the animator's layer-0 animation is
 * still running, the object counts as busy: its spot becomes a transition and it cannot be used
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionInteractive : AbstractStatefullInteractive
{
    public InteractionSpot interactionSpot;
    public HumanoidActionType humanoidAction;
    public int nbState;
    public int initialState;
    public AbstractStateComputer stateComputer;
    public Animator animator;
    public AbstractInteractiveState.OperatedOperation[] useConditions = null;
    public InteractionPadInfo padInfos;

    /// <summary>
    /// The state the object is in now. Init seeds it from initialState, and after that only
    /// ForceState changes it.
    /// </summary>
    private int currentState;

    public override void Init()
    {
        SearchPlace();
        InitColliders();
        InitSound();
        currentState = initialState;
    }

    public override void Loop()
    {
    }

    public override void PhysicLoop()
    {
    }

    public override void Resume()
    {
        if (stateComputer != null)
        {
            // With a state computer, the state to restore comes from it; otherwise the state held
            // in memory is shown again. Passing false makes ForceState skip the animated
            // transition.
            currentState = stateComputer.ResumeState(this);
        }
        ForceState(currentState, false);
    }

    public override void PrepareInteraction(HumanoidMove humanoid)
    {
    }

    public override void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
    {
        humanoid.StartAction(humanoidAction, null, false);
        if (stateComputer != null)
        {
            ForceState(stateComputer.ComputeState(this), true);
        }
        else
        {
            // Without a computer the states cycle: with nbState 3, state 2 gives (2 + 1) % 3 = 0.
            // nbState must be positive, because % 0 throws DivideByZeroException.
            ForceState((currentState + 1) % nbState, true);
        }
        // ForceState has already stored the new state, so the sound played is the one for the
        // state just entered.
        PlaySound(currentState);
    }

    /// <summary>
    /// Returns true when no conditions are set; otherwise it returns false at the first condition
    /// whose IsValid fails.
    /// </summary>
    private bool CheckUseCondition()
    {
        if (useConditions != null)
        {
            foreach (AbstractInteractiveState.OperatedOperation operation in useConditions)
            {
                if (!operation.IsValid())
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override void StopInteraction(HumanoidMove humanoid)
    {
    }

    public override void LoopInteraction(HumanoidMove humanoid)
    {
    }

    public override bool ForceTransition(HumanoidMove humanoid)
    {
        // The transition is held while either this object or the humanoid is still animating;
        // ForceQuit is the exact opposite.
        return IsOnAction(humanoid);
    }

    public override bool ForceQuit(HumanoidMove humanoid)
    {
        return !IsOnAction(humanoid);
    }

    public override bool ForcePlayerToRun()
    {
        return false;
    }

    public override bool ForcePlayerToWalk()
    {
        return false;
    }

    private bool IsOnAction(HumanoidMove humanoid)
    {
        return IsOnAction() || humanoid.IsOnAction();
    }

    public override bool IsOnAction()
    {
        // normalizedTime below 1 means the current layer-0 animation has not finished its first
        // pass. An object without an animator is never busy.
        return animator != null && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }

    public override bool IsEndInteraction(HumanoidMove humanoid)
    {
        return true;
    }

    public override int GetState()
    {
        return currentState;
    }

    public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
    {
        return interactionSpot.GetCopy(this, 0, humanoid);
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.ACTION;
    }

    public override SpotType GetSpotType()
    {
        // While the object is animating, its spot acts as a transition instead of a place to walk
        // to.
        if (IsOnAction())
        {
            return SpotType.TRANSITION;
        }
        return SpotType.WALK;
    }

    public override bool CanBeUsed(HumanoidMove humanoid)
    {
        // The object can be used only when every use condition holds and its own animation has
        // finished. The humanoid's state is not checked here.
        return CheckUseCondition() && !IsOnAction();
    }

    public override int GetNbState()
    {
        return nbState;
    }

    public override void ForceState(int newState, bool allowTransition)
    {
        currentState = newState;
        if (animator != null)
        {
            animator.SetInteger("State", currentState);
            if (!allowTransition)
            {
                // This trigger is set only for jumps without a transition, such as in Resume.
                // StartInteraction passes true, so it lets the animator play the change.
                animator.SetTrigger("SkipAnimation");
            }
        }
    }

    public void OpenJournal(AbstractRuneTip tip)
    {
        // GetComponentsInChildren without its includeInactive argument finds only the active
        // LookRune components on this object and below it.
        LookInteractive.OpenJournal(tip, GetComponentsInChildren<LookRune>());
    }

    public override bool OpenKeys()
    {
        return false;
    }

    public override void LookAtInteractive(HumanoidMove humanoid)
    {
        humanoid.LookAt(transform.position);
    }

    public override Vector3 GetLookDirection(HumanoidMove humanoid)
    {
        return transform.position - humanoid.transform.position;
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
    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {
    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {
    }

    public override void OnChangeCamera(AbstractZoneCamera newCamera)
    {
        // Colliders are enabled only when the interaction spot can be used from the new camera, so
        // the object cannot be picked from other views.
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
    }

    public override bool CanBeEscaped()
    {
        return false;
    }

    public override bool ToSave()
    {
        return true;
    }

    public override int GetDefaultState()
    {
        return initialState;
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
        // Player use also needs colliderEnabled, which OnChangeCamera sets, on top of CanBeUsed
        // for the player's humanoid.
        return colliderEnabled && CanBeUsed(GameController.GetInstance().GetPlayerController().GetHumanoid());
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
        return padInfos;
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
        // The object shows in the radar only when padInfos lists at least one distance.
        return padInfos.dists.Length != 0;
    }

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
        // The object reads as new in the radar until its state leaves initialState. Cycling back
        // to that state makes it read as new again.
        return currentState == initialState;
    }

    public override void FlagHasBeenUsed()
    {
    }

    public override bool HasBeenFlagUsed()
    {
        return false;
    }
}
