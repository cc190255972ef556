/*
 * Sets circle properties on a copy of this object's Image material for zoom and halo effects.
 * InitZoom stores a world point, and StartZoom projects it to screen space and follows it on each
 * UpdateCircle. StartUnZoom recenters the circle. CenterOn switches to halo mode, in which
 * UpdateCircle caps the radius. OnScreenBlack can lock out CenterOn until ResetZoom.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomEffect : MonoBehaviour
{
    private Material effectMat;

    private Vector3 centerWorldPosition;

    private bool onZoom;
    private bool lightHalo;

    private float lightHaloRadius;

    private bool forceCenter;

    private bool needRefreshPosition;

    private void TryInit()
    {
        if (effectMat == null)
        {
            Image image = GetComponent<Image>();
            // Copying the material keeps property changes on this image from affecting others that
            // share the original.
            effectMat = new Material(image.material);
            image.material = effectMat;

            UpdateCircle(0, 0);
            centerWorldPosition = Vector3.zero;

            needRefreshPosition = false;
        }
    }

    public void InitZoom(Vector3 zoomWorldPosition)
    {
        TryInit();

        centerWorldPosition = zoomWorldPosition;
        onZoom = false;
    }

    public void ResetZoom()
    {
        if (lightHalo)
        {
            lightHalo = false;
            SetActive(false);
            forceCenter = false;
        }
    }

    /// <summary>
    /// StartZoom, StartUnZoom and UpdateCircle use effectMat without TryInit, so InitZoom or
    /// CenterOn must run first.
    /// </summary>
    public void StartZoom()
    {
        needRefreshPosition = true;
        RefreshZoomPosition(centerWorldPosition);

        onZoom = true;
    }

    public void StartUnZoom()
    {
        needRefreshPosition = false;
        // This is the screen centre in the 0 to 1 coordinates that RefreshZoomPosition produces.
        effectMat.SetVector("_CirclePosition", new Vector4(0.5f, 0.5f, 0, 0));

        onZoom = false;
    }

    public bool OnZoom()
    {
        return onZoom;
    }

    public void SwitchZoom()
    {
        if (onZoom)
        {
            StartUnZoom();
        }
        else
        {
            StartZoom();
        }
    }

    public void UpdateCircle(float circleRadius, float circleInvert)
    {
        // In halo mode a nonzero invert collapses the radius to 0. Any other radius is clamped to
        // lightHaloRadius, so 0.5 with a 0.3 halo becomes 0.3, and antialiasing equals that halo
        // radius.
        if (lightHalo)
        {
            if (circleInvert != 0f)
            {
                effectMat.SetFloat("_CircleRadius", 0f);
            }
            else
            {
                effectMat.SetFloat("_CircleRadius", Mathf.Clamp(circleRadius, 0f, lightHaloRadius));
            }
            effectMat.SetFloat("_CircleInvert", 0f);
            effectMat.SetFloat("_CircleAntiAliasing", lightHaloRadius);
        }
        else
        {
            effectMat.SetFloat("_CircleRadius", circleRadius);
            effectMat.SetFloat("_CircleInvert", circleInvert);
            effectMat.SetFloat("_CircleAntiAliasing", 0.002f);
        }


        if (needRefreshPosition)
        {
            RefreshZoomPosition(centerWorldPosition);
        }
    }

    public void CenterOn(Vector3 centerWorldPosition, float circleRadius, bool refreshMaterial)
    {
        // While forceCenter is set, which OnScreenBlack does during a zoom, halo centring is
        // ignored until ResetZoom clears it.
        if (!forceCenter)
        {
            TryInit();

            RefreshZoomPosition(centerWorldPosition);

            if (refreshMaterial)
            {
                effectMat.SetFloat("_CircleRadius", circleRadius);
                effectMat.SetFloat("_CircleInvert", 0f);
                effectMat.SetFloat("_CircleAntiAliasing", circleRadius);
            }

            lightHalo = true;
            lightHaloRadius = circleRadius;
        }
    }

    private void RefreshZoomPosition(Vector3 centerWorldPosition)
    {
        Vector2 view = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(centerWorldPosition);

        // Pixel coordinates are divided by the screen size: a point at (960, 540) on a 1920 × 1080
        // screen gives (0.5, 0.5).
        effectMat.SetVector("_CirclePosition", new Vector4(view.x / Screen.width, view.y / Screen.height, 0, 0));
    }

    public bool IsUseForHalo()
    {
        return lightHalo;
    }

    public void OnScreenBlack()
    {
        forceCenter = onZoom;
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
