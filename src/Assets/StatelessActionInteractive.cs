/*
 * An interactive object with no state of its own: using it starts one configured humanoid action
 * on whoever interacts. It can be used only while every entry in useConditions is valid. When a
 * condition fails, the spot it hands out is given a new default InteractiveCamera. Most overrides
 * return fixed values or do nothing, so its state and state count stay 0. Camera changes turn its
 * colliders on or off, and the radar lists it only when hasRadar is set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class StatelessActionInteractive : AbstractInteractive
{
    /// <summary>
    /// Action started on the interacting humanoid in StartInteraction.
    /// </summary>
    public HumanoidActionType humanoidAction;
    /// <summary>
    /// Template spot. GetNewInteractionSpot copies it for each humanoid, and it is also asked for
    /// the player-on-action and per-camera checks.
    /// </summary>
    public InteractionSpot interactionSpot;
    /// <summary>
    /// Every entry must be valid for the object to be usable; null or empty means always usable.
    /// </summary>
    public AbstractInteractiveState.OperatedOperation[] useConditions = null;
    public InteractionPadInfo padInfos;
    /// <summary>
    /// When true, InRadar reports the object and GetRadarInteractives returns it.
    /// </summary>
    public bool hasRadar;

    /// <summary>
    /// Nothing else is reset here because the object keeps no runtime state.
    /// </summary>
    public override void Init()
    {
        SearchPlace();
        InitColliders();
    }

    public override void Loop()
    {
    }

    public override void PhysicLoop()
    {
    }

    public override void Resume()
    {
    }

    public override void PrepareInteraction(HumanoidMove humanoid)
    {
    }

    /// <summary>
    /// The item argument is ignored; the configured action starts at once.
    /// </summary>
    public override void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
    {
        humanoid.StartAction(humanoidAction, null, false);
    }

    /// <summary>
    /// Stops at the first invalid condition, so later ones are not evaluated. For example, with
    /// three conditions where the second fails, the third is never checked and the result is false.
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

    /// <summary>
    /// Since IsOnAction() here always returns false, this reduces to whether the humanoid itself is
    /// in an action.
    /// </summary>
    public override bool ForceTransition(HumanoidMove humanoid)
    {
        return IsOnAction(humanoid);
    }

    /// <summary>
    /// The inverse of ForceTransition: the interaction is quit as soon as the humanoid has no
    /// action running.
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

    private bool IsOnAction(HumanoidMove humanoid)
    {
        return IsOnAction() || humanoid.IsOnAction();
    }

    public override bool IsOnAction()
    {
        return false;
    }

    public override bool IsEndInteraction(HumanoidMove humanoid)
    {
        return true;
    }

    public override int GetState()
    {
        return 0;
    }

    /// <summary>
    /// The copy's camera is replaced only when the use conditions fail; otherwise it keeps the
    /// camera it got from GetCopy.
    /// </summary>
    public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
    {
        InteractionSpot interactionSpot = this.interactionSpot.GetCopy(this, 0, humanoid);
        if (!CheckUseCondition())
        {
            interactionSpot.interactiveCamera = new InteractiveCamera();
        }
        return interactionSpot;
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.ACTION;
    }

    /// <summary>
    /// IsOnAction() always returns false, so this always yields WALK.
    /// </summary>
    public override SpotType GetSpotType()
    {
        if (IsOnAction())
        {
            return SpotType.TRANSITION;
        }
        return SpotType.WALK;
    }

    public override bool CanBeUsed(HumanoidMove humanoid)
    {
        return CheckUseCondition();
    }

    public override int GetNbState()
    {
        return 0;
    }

    public override void ForceState(int newState, bool allowTransition)
    {
    }

    public override bool OpenKeys()
    {
        return false;
    }

    public override void LookAtInteractive(HumanoidMove humanoid)
    {
        humanoid.LookAt(transform.position);
    }

    /// <summary>
    /// Returns the humanoid's current forward vector, while LookAtInteractive turns the humanoid
    /// toward the object's position.
    /// </summary>
    public override Vector3 GetLookDirection(HumanoidMove humanoid)
    {
        return humanoid.transform.forward;
    }

    public override bool IsPlayerOnAction()
    {
        return interactionSpot.IsPlayerOnAction();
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

    /// <summary>
    /// Colliders are enabled only when the template spot reports it can be used on the new camera.
    /// </summary>
    public override void OnChangeCamera(AbstractZoneCamera newCamera)
    {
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

    /// <summary>
    /// CanBeUsed ignores its humanoid argument, so this gives the same result as CheckUseCondition.
    /// </summary>
    public override bool CanBeUsedByPlayer()
    {
        return CanBeUsed(GameController.GetInstance().GetPlayerController().GetHumanoid());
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
        return hasRadar;
    }

    /// <summary>
    /// Never returns null: either a one-element array holding this object, or an empty array.
    /// </summary>
    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        if (hasRadar)
        {
            return new AbstractPadInteractive[1] { this };
        }
        else
        {
            return new AbstractPadInteractive[0];
        }
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    public override bool IsRadarNew()
    {
        return true;
    }

    public override void FlagHasBeenUsed()
    {
    }

    public override bool HasBeenFlagUsed()
    {
        return false;
    }
}
