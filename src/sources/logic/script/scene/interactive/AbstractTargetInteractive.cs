/*
 * The base for interactives that a pick can target. Activate and Desactivate set or clear that
 * pick. Init and the interaction callbacks run fixed shared steps and then call abstract hooks
 * that subclasses provide. The calls run in the order Prepare, Start, Loop, Stop, with Start
 * setting interact and Stop clearing the prepared flag. Both ForceTransition and ForceQuit come
 * from the subclass's IsOnAction for the humanoid, in opposite senses.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractTargetInteractive : AbstractStatefullInteractive
{
    public InteractionSpot interactionSpot;
    public bool canBeClic;
    public TargetAction[] actions;

    /// <summary>
    /// Null until Activate, and cleared again by Desactivate and Resume.
    /// </summary>
    protected PickInteractive pickInteractive;
    /// <summary>
    /// Set on start and cleared only by Resume, since StopInteraction leaves it set.
    /// </summary>
    protected bool interact;
    private bool prepared;

    // Prepared, or walked to: quitting the pick's spot for this one let go of the picked object
    protected bool waitInteraction
    {
        get
        {
            // The player's current spot is read on every get, so after waitInteraction is set to
            // false the property still reads true while the player stands on this object's spot.
            InteractionSpot spot = GameController.GetInstance().GetPlayerController().GetHumanoid().GetCurrentSpot() as InteractionSpot;
            return prepared || (spot != null && ReferenceEquals(spot.GetTargetInteractive(), this));
        }
        set
        {
            prepared = value;
        }
    }

    protected abstract void OnInit();

    protected abstract void OnResume();

    protected abstract void OnStartInteraction(HumanoidMove humanoid);

    protected abstract void OnLoopInteraction(HumanoidMove humanoid);

    protected abstract void OnStopInteraction(HumanoidMove humanoid);

    protected abstract bool IsOnAction(HumanoidMove humanoid);

    public void Activate(PickInteractive pick)
    {
        pickInteractive = pick;
    }

    public void Desactivate()
    {
        pickInteractive = null;
    }

    public override void Init()
    {
        SearchPlace();
        // Colliders and sound are set up before OnInit, so the subclass hook sees them ready.
        InitColliders();
        InitSound();
        OnInit();
    }

    public override void Loop()
    {
    }

    public override void PhysicLoop()
    {
    }

    public override void Resume()
    {
        pickInteractive = null;
        interact = false;
        waitInteraction = false;
        // The hook runs after the flags are cleared, so it sees the reset state.
        OnResume();
    }

    public override void PrepareInteraction(HumanoidMove humanoid)
    {
        waitInteraction = true;
    }

    public override void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
    {
        // Set before the hook, so OnStartInteraction sees it as true.
        interact = true;
        OnStartInteraction(humanoid);
    }

    public override void StopInteraction(HumanoidMove humanoid)
    {
        OnStopInteraction(humanoid);
        // Cleared after the hook, so OnStopInteraction still sees the prepared flag.
        waitInteraction = false;
    }

    public override void LoopInteraction(HumanoidMove humanoid)
    {
        OnLoopInteraction(humanoid);
    }

    public override bool ForceTransition(HumanoidMove humanoid)
    {
        return IsOnAction(humanoid);
    }

    /// <summary>
    /// The object keeps the transition while its action runs and quits once the action is over.
    /// </summary>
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

    public override bool IsOnAction()
    {
        // Uses the player's humanoid whenever no humanoid is given.
        return IsOnAction(GameController.GetInstance().GetPlayerController().GetHumanoid());
    }

    public override bool IsEndInteraction(HumanoidMove humanoid)
    {
        return true;
    }

    public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
    {
        return interactionSpot.GetCopy(this, 180, humanoid);
    }

    public override SpotType GetSpotType()
    {
        return SpotType.WALK;
    }

    public override bool OpenKeys()
    {
        return false;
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
        // Switches every collider gathered by InitColliders, depending on whether the spot works
        // with the new camera.
        EnableColliders(interactionSpot.CanBeUsedOnCamera(newCamera));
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
        return !IsOnAction();
    }

    public override InteractiveCursorType GetAimCursor()
    {
        return InteractiveCursorType.MOVE;
    }
}
