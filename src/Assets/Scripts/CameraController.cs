/*
 * Moves the main camera from its current pose to a zone camera's position, rotation and field of
 * view. LookToCameraDefinition records the starting pose and the new target and resets the
 * progress. Outside pause, LateLoop retargets when the player's zone changes and advances the
 * progress each frame, and UpdateCamera turns that progress into the pose. Init must run first so
 * that a target zone exists for the other methods.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class CameraController : MonoBehaviour
{
    public Camera mainCamera;
    public PostProcessLayer postProcessLayer;
    public ColorEffect colorEffect;
    public EdgeDetectEffect edgeDetectEffect;
    public BlurEffect blur;
    public JournalScreenShooter journalScreenShooter;

    // Duration of the move between two zones in seconds
    public float animationTime;

    private ZoneCamera targetZone;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private float startFov;
    private float animationRate;

    public void Init(ZoneCamera startZone)
    {
        journalScreenShooter.Init();
        LookToCameraDefinition(startZone, true);
    }

    public void LookToCameraDefinition(ZoneCamera zoneCamera, bool immediate = false)
    {
        targetZone = zoneCamera;
        startPosition = mainCamera.transform.position;
        startRotation = mainCamera.transform.rotation;
        startFov = mainCamera.fieldOfView;
        // An immediate move starts at 1, so the UpdateCamera call below lands on the target at
        // once; at 0 it leaves the camera where it was.
        animationRate = immediate ? 1f : 0f;
        UpdateCamera();

        // Shadow distance and the place's camera change apply at the start of the move, not at its
        // end.
        QualitySettings.shadowDistance = zoneCamera.GetShadowDistance();
        GameController.GetInstance().GetPlaceController().GetCurrentPlace().OnChangeCamera(zoneCamera);
    }

    public void LateLoop()
    {
        GameController gameController = GameController.GetInstance();
        PlayerController playerController = gameController.GetPlayerController();

        if(!gameController.GetPauseController().InPause())
        {
            // The camera follows the zone of the player
            if(playerController != null && (!IsOnAnimation() || playerController.ForceUpdateCameraZone())
                && playerController.GetHumanoid().GetCurrentSpot().CanChangeZoneCamera())
            {
                ZoneCamera playerZone = gameController.GetPlaceController().GetPlayerCamera();
                // Retargets only on a different zone, so the move is not restarted every frame.
                if(!playerZone.IsSameCamZone(targetZone))
                {
                    LookToCameraDefinition(playerZone);
                }
            }

            if(IsOnAnimation())
            {
                // With animationTime 0.5 at 60 frames a second, the rate rises by 1/30 a frame and
                // the move takes 30 frames; Min caps it at 1, which ends IsOnAnimation.
                animationRate = Mathf.Min(1f, animationRate + Time.deltaTime / animationTime);
                UpdateCamera();
            }
        }
    }

    private void UpdateCamera()
    {
        // SmoothStep eases both ends: progress 0.25 becomes 0.15625, and 0.5 stays 0.5.
        float rate = Mathf.SmoothStep(0f, 1f, animationRate);
        mainCamera.transform.position = Vector3.Lerp(startPosition, targetZone.GetCameraPosition(), rate);
        mainCamera.transform.rotation = Quaternion.Slerp(startRotation, targetZone.GetCameraRotation(), rate);
        mainCamera.fieldOfView = Mathf.Lerp(startFov, targetZone.GetCameraFov(), rate);
    }

    public void StopAnimation()
    {
        // Jumps straight to the target pose and ends the move.
        animationRate = 1f;
        UpdateCamera();
    }

    public bool IsOnAnimation()
    {
        return animationRate < 1f;
    }

    public AbstractZoneCamera GetTargetZone()
    {
        return targetZone;
    }

    public bool PlayerCanRun()
    {
        // Run rules come from the target zone, even while the camera is still moving toward it.
        return targetZone.canRun;
    }

    public bool PlayerForceRun()
    {
        return targetZone.forceRun;
    }

    public Camera GetCamera()
    {
        return mainCamera;
    }

    public PostProcessLayer GetPostProcessLayer()
    {
        return postProcessLayer;
    }

    public ColorEffect GetColorEffect()
    {
        return colorEffect;
    }

    public EdgeDetectEffect GetEdgeDetectEffect()
    {
        return edgeDetectEffect;
    }

    public BlurEffect GetBlur()
    {
        return blur;
    }

    public JournalScreenShooter GetJournalScreenShooter()
    {
        return journalScreenShooter;
    }
}
