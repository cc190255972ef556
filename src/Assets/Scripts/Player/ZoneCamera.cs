using UnityEngine;

public class ZoneCamera : AbstractZoneCamera
{
    // Area of the player for this camera (none for the zoom cameras)
    public Collider area;
    public bool canRun = true;
    public bool forceRun;

    public Place GetPlace()
    {
        return GetComponentInParent<Place>();
    }

    public bool Contains(Vector3 position)
    {
        return area != null && area.ClosestPointOnBounds(position) == position;
    }
}
