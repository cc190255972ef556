/*
 * Coordinates a zoom transition between the player's spot and a circle effect. Play shows the UI
 * and activates the ZoomEffect, and Loop pushes the current circle radius to the effect each frame
 * while the UI is active. OnScreenBlack performs the cut on the player's spot according to zoom,
 * and OnAnimationEnd finishes it; both also forward to the cutoff UI. Stop hides the UI but keeps
 * the effect active when the effect is used for the halo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomUI : MonoBehaviour, AbstractCutoff
{
    /// <summary>
    /// circleRadius and circleInvert are reset to their starting values by Init, Play and
    /// ResetZoom, and Loop reads them every frame.
    /// </summary>
    public float circleRadiusMax;
    public float circleRadius;
    public bool circleInvert;
    public bool zoom;

    public ZoomEffect zoomEffect;
    private Animator animator;

    public void Init()
    {
        gameObject.SetActive(false);
        animator = GetComponent<Animator>();
        animator.enabled = true;

        zoomEffect.SetActive(false);

        circleRadius = circleRadiusMax;
        circleInvert = false;

        gameObject.SetActive(false);
    }

    public void ResetZoom()
    {
        zoomEffect.ResetZoom();

        circleRadius = circleRadiusMax;
        circleInvert = false;

        gameObject.SetActive(false);
    }

    public void Play()
    {
        circleRadius = circleRadiusMax;
        circleInvert = false;
        gameObject.SetActive(true);

        zoomEffect.SetActive(true);

        GameController.GetInstance().PlayGlobalSound("Play_transition_zoom", false);
    }

    public void InitZoom(Vector3 zoomWorldPosition)
    {
        zoomEffect.InitZoom(zoomWorldPosition);
    }

    public void StartZoom()
    {
        zoomEffect.StartZoom();
    }

    public void StartUnZoom()
    {
        zoomEffect.StartUnZoom();
    }

    public void Stop()
    {
        if (!zoomEffect.IsUseForHalo())
        {
            zoomEffect.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public void Loop()
    {
        if (IsActive())
        {
            // Inverted mode sends the complement of the radius with 1 as the second argument.
            // Example: with max 500 and radius 200, it sends 300 when inverted and 200 otherwise.
            if (circleInvert)
            {
                zoomEffect.UpdateCircle(circleRadiusMax - circleRadius, 1.0f);
            }
            else
            {
                zoomEffect.UpdateCircle(circleRadius, 0.0f);
            }
        }
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void OnScreenBlack()
    {
        GameController game = GameController.GetInstance();
        HumanoidMove player = game.GetPlayerController().GetHumanoid();

        // Un-zooming also closes the terminal and visiocode UIs.
        if (zoom) {
            player.GetCurrentSpot().OnZoomCut(player);
        } else {
            player.GetCurrentSpot().OnUnZoomCut(player);

            UIController uiController = game.GetUIController();
            uiController.GetTerminalUI().Close();
            uiController.GetVisiocodeUI().Close();
        }

        // The dezoom sound plays in both directions.
        game.PlayGlobalSound("Play_transition_dezoom", false);

        animator.SetTrigger("End");
        UIController ui = game.GetUIController();
        ui.closeZoomUI.SetOnZoom(zoom);
        ui.cutoffUI.OnScreenBlack();
        zoomEffect.OnScreenBlack();
    }

    public void OnAnimationEnd()
    {
        GameController game = GameController.GetInstance();
        HumanoidMove player = game.GetPlayerController().GetHumanoid();

        // Only un-zooming has an end step on the spot; zooming finishes at the screen-black cut.
        if (!zoom)
        {
            player.GetCurrentSpot().OnUnZoomEnd(player);
        }

        game.GetUIController().cutoffUI.OnAnimationEnd();
    }

    public void LaunchTransition()
    {
        zoomEffect.SwitchZoom();
    }

    public ZoomEffect GetZoomEffect()
    {
        return zoomEffect;
    }
}
