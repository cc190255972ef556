/*
 * Camera behaviour of an interactive that the player enters and leaves, used as a cutoff
 * definition. With the CUTOFF type, entering launches a zoom cutoff toward a target zone and
 * leaving launches an unzoom back to the player camera; with OFF, both do nothing and there is no
 * target zone. The direction of the last launch is kept in zoomIn, and the later cutoff callbacks
 * GetTargetPlaceId and SwitchCamera read it to choose between the target and the current place.
 */
using System;

[Serializable]
public class InteractiveCamera : CutoffDefinition
{
    public enum InteractiveCameraType
    {
        OFF,
        CUTOFF
    }

    /// <summary>
    /// Serializable reference to a zone by level, place id and zone id, looked up when needed.
    /// </summary>
    [Serializable]
    public class ZoneCameraLoader
    {
        public LevelType level;
        public int placeId;
        public int zoneId;

        public ZoneCamera SearchZone()
        {
            Place place = GameController.GetInstance().GetPlaceController().GetPlace(level, placeId);
            // Null when the place cannot be found; the zone lookup itself is left to place.zones.
            return place == null ? null : place.zones.Get(zoneId);
        }
    }

    public InteractiveCameraType cameraType;
    public float cutoffDelay;
    public ZoneCameraLoader targetZoneLoader = new ZoneCameraLoader();

    /// <summary>
    /// True from a launch until OnCutoffEnd.
    /// </summary>
    private bool onTransition;
    /// <summary>
    /// Set at each launch and read by the cutoff callbacks that follow it.
    /// </summary>
    private bool zoomIn;

    public void Init()
    {
        // Only the transition flag is cleared; zoomIn keeps its last value.
        onTransition = false;
    }

    public void EnterTransition(AbstractInteractive interactive)
    {
        LaunchTransition(true);
    }

    public void ExitTransition(AbstractInteractive interactive)
    {
        LaunchTransition(false);
    }

    private void LaunchTransition(bool newZoomIn)
    {
        // With OFF no cutoff is launched and onTransition stays false.
        if(cameraType == InteractiveCameraType.CUTOFF)
        {
            zoomIn = newZoomIn;
            onTransition = true;
            GameController.GetInstance().GetUIController().cutoffUI.LaunchTransition(this, zoomIn ? CutoffType.ZOOM : CutoffType.UNZOOM);
        }
    }

    public bool IsCameraTransition()
    {
        return onTransition;
    }

    public bool HideCursorOnExit()
    {
        return cameraType == InteractiveCameraType.CUTOFF;
    }

    public AbstractZoneCamera GetTargetZone()
    {
        // OFF gives no target zone even when the loader is filled in.
        return cameraType == InteractiveCameraType.OFF ? null : targetZoneLoader.SearchZone();
    }

    public float GetTransitionDelay()
    {
        return cutoffDelay;
    }

    public PlaceId GetTargetPlaceId()
    {
        PlaceController placeController = GameController.GetInstance().GetPlaceController();
        // Zooming in targets the place of the zone loader; zooming out targets the player's
        // current place, found through the level definition.
        return zoomIn ? new PlaceId(targetZoneLoader.level, targetZoneLoader.placeId) : placeController.levelDefinition.SearchPlaceId(placeController.GetCurrentPlace());
    }

    public bool SwitchCamera()
    {
        GameController gameController = GameController.GetInstance();
        // Returns true in every case, after the camera has been pointed at the target zone or back
        // at the player camera.
        gameController.GetCameraController().LookToCameraDefinition(zoomIn ? targetZoneLoader.SearchZone() : gameController.GetPlaceController().GetPlayerCamera(), true);
        return true;
    }

    public void OnCutoffEnd()
    {
        onTransition = false;
    }
}
