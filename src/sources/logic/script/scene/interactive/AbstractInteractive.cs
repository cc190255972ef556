/*
 * The base for scene interactives: an abstract contract for subclasses plus shared helpers. The
 * helpers cover place lookup, switching colliders on and off, and pad cursor placement. They also
 * compute a distance-based priority from InteractionPadInfo and choose between following a PNJ and
 * the interactive's own spot. In Init, subclasses are expected to call SearchPlace and fill
 * colliders, with InitColliders or their own array, before EnableColliders runs, since that method
 * iterates colliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractInteractive : AbstractInteractiveState, AbstractPadInteractive, OverableInteractive, ItemReceiver
{
    /// <summary>
    /// Starts false and changes only through EnableColliders.
    /// </summary>
    protected bool colliderEnabled;

    private Place place;
    /// <summary>
    /// Stays null until a subclass fills it.
    /// </summary>
    protected Collider[] colliders;

    [Serializable]
    public class InteractionPadInfo
    {
        public float[] dists;
        public Vector3 cursorOffset;

        public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover, bool nearTest, Transform origin, Vector3 center)
        {
            // The 2D distance from the player to center is checked against each radius in turn,
            // and the first radius that contains it gives the priority.
            float distance = Utils.Distance2D(playerPosition, center);
            // nearTest checks only the first radius; with empty dists no radius is checked at all.
            int nbDists = nearTest ? Mathf.Min(1, dists.Length) : dists.Length;
            for (int i = 0; i < nbDists; i++)
            {
                // Example: dists [1, 3, 6] and a distance of 2.5 give priority 1, then the angle
                // between the player's facing and the direction to center.
                if (distance <= dists[i])
                {
                    priority = i;
                    return Utils.Angle2D(playerDirection, center - playerPosition);
                }
            }
            // Out of every radius: the priority int.MaxValue and -1 mark the interactive as not in
            // range.
            priority = int.MaxValue;
            return -1f;
        }

        public Vector3 GetCursorWorldPosition(Transform origin)
        {
            // The offset turns with the origin but is not scaled.
            return origin.position + origin.rotation * cursorOffset;
        }
    }

    public abstract void Init();

    public abstract void Loop();

    public abstract void PhysicLoop();

    public abstract void Resume();

    public abstract void PrepareInteraction(HumanoidMove humanoid);

    public abstract void StartInteraction(HumanoidMove humanoid, ItemDefinition item);

    public abstract void StopInteraction(HumanoidMove humanoid);

    public abstract void LoopInteraction(HumanoidMove humanoid);

    public abstract bool ForceTransition(HumanoidMove humanoid);

    public abstract bool ForceQuit(HumanoidMove humanoid);

    public abstract bool ForcePlayerToRun();

    public abstract bool ForcePlayerToWalk();

    public abstract bool IsEndInteraction(HumanoidMove humanoid);

    public abstract InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid);

    public abstract InteractiveCursorType GetCursorType();

    public abstract SpotType GetSpotType();

    public abstract bool CanBeUsed(HumanoidMove humanoid);

    public abstract void ForceState(int newState, bool allowTransition);

    public abstract bool OpenKeys();

    public abstract void LookAtInteractive(HumanoidMove humanoid);

    public abstract Vector3 GetLookDirection(HumanoidMove humanoid);

    public abstract bool IsPlayerOnAction();

    public abstract bool ReUse();

    public abstract bool IsReady();

    public abstract Vector3 GetTargetPosition();

    public abstract void OnZoomCut(HumanoidMove humanoid);

    public abstract void OnUnZoomCut(HumanoidMove humanoid);

    public abstract void OnUnZoomEnd(HumanoidMove humanoid);

    public abstract void OnChangeCamera(AbstractZoneCamera newCamera);

    public abstract void IsOverMouse();

    public abstract void OnOver();

    public abstract bool IsCinematic();

    public abstract bool NeedLookOnCinematic();

    public abstract void SearchPlaceToLoad(HashSet<PlaceId> linkedPlace);

    public abstract bool CanBeEscaped();

    public abstract bool ToSave();

    public abstract int GetDefaultState();

    public abstract bool NeedInteraction();

    public abstract InteractiveCursorType GetAimCursor();

    public abstract void OnItem(ItemDefinition item);

    public abstract void OnDragOver();

    public abstract bool CanReceiveItem();

    public abstract void Hide();

    public abstract bool CanBeUsedByPlayer();

    public abstract AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser);

    public abstract PNJ GetFollowable();

    protected abstract InteractionPadInfo GetPadInfos();

    public abstract OverableUI TryEnterUI(bool onSelect);

    public abstract bool DisplayCursor();

    public abstract ItemReceiver GetItemReceiver();

    public abstract bool InRadar();

    public abstract AbstractPadInteractive[] GetRadarInteractives();

    public abstract AbstractPadUI GetUIBrowser();

    public abstract bool IsRadarNew();

    public abstract void FlagHasBeenUsed();

    public abstract bool HasBeenFlagUsed();

    protected void SearchPlace()
    {
        // Null when neither this object nor any parent has a Place.
        place = GetComponentInParent<Place>();
    }

    public Place GetPlace()
    {
        return place;
    }

    protected void InitColliders()
    {
        // Collects the colliders on this object and its active children.
        colliders = GetComponentsInChildren<Collider>();
    }

    protected void EnableColliders(bool enableCollider)
    {
        colliderEnabled = enableCollider;
        foreach (Collider collider in colliders)
        {
            collider.enabled = enableCollider;
        }
    }

    public Vector3 GetCursorScreenPosition(Camera camera)
    {
        return camera.WorldToScreenPoint(GetCursorWorldPosition());
    }

    public Vector3 GetCursorWorldPosition()
    {
        InteractionPadInfo padInfos = GetPadInfos();
        // Without pad infos, the cursor sits on the transform position.
        return padInfos == null ? transform.position : padInfos.GetCursorWorldPosition(transform);
    }

    public float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover)
    {
        InteractionPadInfo padInfos = GetPadInfos();
        if (padInfos == null)
        {
            priority = int.MaxValue;
            return -1f;
        }
        return padInfos.GetInteractionOffset(playerPosition, playerDirection, out priority, isPrevious, onCover, false, transform, transform.position);
    }

    public bool IsNear(Vector3 playerPosition, Vector3 playerDirection)
    {
        InteractionPadInfo padInfos = GetPadInfos();
        int priority;
        // Example: dists [1, 3] and a distance of 2 fail the first radius, so the object is not
        // near even though 2 is within 3.
        return padInfos != null && padInfos.GetInteractionOffset(playerPosition, playerDirection, out priority, false, false, true, transform, transform.position) >= 0f;
    }

    public bool CanBeFollowedByPlayer()
    {
        PNJ followable = GetFollowable();
        return followable != null && followable.FollowableByPlayer();
    }

    // A PNJ followable by the player is followed at the end of its queue, as its own followers follow it
    public AbstractSpot GetNewSpot(HumanoidMove humanoid)
    {
        if (CanBeFollowedByPlayer())
        {
            PNJ followable = GetFollowable();
            return new FollowSpot(followable.GetEndQueue(), true, followable.leaderOffsetY, followable.followerTeleportDist);
        }
        return GetNewInteractionSpot(humanoid);
    }

    public Transform GetLookTransform()
    {
        return transform;
    }

    public bool IsActivate()
    {
        // activeSelf ignores whether the parents are active.
        return gameObject.activeSelf;
    }

    public bool SkipSeenTest()
    {
        return false;
    }

    public int GetInstanceId()
    {
        // This is the component's id, unlike LookRune, which returns its GameObject's id.
        return GetInstanceID();
    }

    public bool PlayItemErrorSound()
    {
        return false;
    }
}
