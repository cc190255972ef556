/*
 * Per-zone camera settings: position and rotation come straight from this GameObject's transform,
 * the other values from serialized fields.
 */
using UnityEngine;

// Camera definition : the camera takes the transform of the zone
public abstract class AbstractZoneCamera : MonoBehaviour
{
    /// <summary>
    /// Field of view in degrees, 60 unless set on the component.
    /// </summary>
    public float fieldOfView = 60f;
    public float shadowDistance;
    public bool disableCursor;
    public Transform specificSoundPosition;

    public Vector3 GetCameraPosition()
    {
        return transform.position;
    }

    public Quaternion GetCameraRotation()
    {
        return transform.rotation;
    }

    public Vector3 GetEulerCameraRotation()
    {
        return transform.eulerAngles;
    }

    public float GetCameraFov()
    {
        return fieldOfView;
    }

    public float GetShadowDistance()
    {
        return shadowDistance;
    }

    public bool IsDisableCursor()
    {
        return disableCursor;
    }

    public Transform GetSpecificSoundPosition()
    {
        return specificSoundPosition;
    }

    public bool IsSameCamZone(AbstractZoneCamera otherZone)
    {
        // Compares Unity instance IDs; false for null.
        return otherZone != null && otherZone.GetInstanceID() == GetInstanceID();
    }
}
