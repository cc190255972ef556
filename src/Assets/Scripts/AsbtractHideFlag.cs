/*
 * Base for hiding spots. Init caches the first child BoxCollider and the scale from
 * Utils.ComputeScale, then runs the subclass PreComputeInfo, which is expected to fill the hide
 * position, angle position and normal that the getters return. Subclasses refresh per-player data
 * in ComputeHideInfo and can store the player's distance through ComputeDist.
 */
using UnityEngine;

public abstract class AsbtractHideFlag : MonoBehaviour
{
    protected BoxCollider boxCollider;
    protected Vector3 scale;
    protected Vector3 hidePosition;
    protected Vector3 hideAnglePosition;
    protected Vector3 hitHideNormal;

    protected float dist;
    
    public void Init()
    {
        boxCollider = GetComponentInChildren<BoxCollider>();
        scale = Utils.ComputeScale(transform);

        PreComputeInfo();
    }

    //Called every time an object has to be initialized.
    public abstract void PreComputeInfo();

    //Should be called at each update of player.
    public abstract void ComputeHideInfo(Vector3 playerPosition, Vector3 playerDirection);
    
    protected void ComputeDist(Vector3 playerPosition)
    {
        // Stores the squared distance, so callers comparing GetDist must square their own
        // thresholds.
        dist = (hidePosition - playerPosition).sqrMagnitude;
    }

    public float ComputeHideAngle(Vector3 playerPosition, Vector3 playerDirection)
    {
        // When the angle between the player's direction and the hide normal exceeds 120 the plain
        // offset is used; otherwise the offset is first moved back by one player direction vector.
        if(Utils.Angle2D(playerDirection, hitHideNormal) > 120)
        {
            return Utils.Angle2D(playerDirection, hidePosition - playerPosition);
        } else
        {
            return Utils.Angle2D(playerDirection, hidePosition - playerPosition - playerDirection);
        }
    }

    public abstract WalkSpot CreateWalkSpot(RaycastHit targetRay, HumanoidMove humanoid);

    public Vector3 GetHidePosition()
    {
        return hidePosition;
    }

    public Vector3 GetHideAnglePosition()
    {
        return hideAnglePosition;
    }

    public Vector3 GetHideNormal()
    {
        return hitHideNormal;
    }

    public float GetDist()
    {
        return dist;
    }

    public abstract bool IsStatic();

    public abstract bool AutoHide(HumanoidMove humanoid, WalkSpot.WalkSpotDefinition newSpotInfos, Vector2 direction, float force);
}
