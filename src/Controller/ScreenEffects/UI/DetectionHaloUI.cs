/*
 * Drives a screen halo image whose color and opacity reflect how the player is being detected.
 * Each Loop picks a target opacity from the player's spot and the alert and attack flags, eases
 * alphaLerped toward it, and hides the object once it reaches zero. Otherwise it tints the image
 * with the attack, alert or default color, in that priority. OnAlert must be called every frame to
 * keep the alert state, since Loop clears it, while attack stays set until Resume. Init must run
 * before Resume, which writes to the cached Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetectionHaloUI : MonoBehaviour
{
    public Color defaultColor;
    public Color alertColor;
    public Color attackColor;

    private Image img;

    private bool onAttack;
    private bool onAlert;
    /// <summary>
    /// Alert flag from the previous Loop, so the yellow sound plays when an alert begins rather
    /// than on every frame it continues.
    /// </summary>
    private bool previousAlert;
    /// <summary>
    /// Halo opacity set through SetHaloAlpha; Loop uses it as the target while the player is on a
    /// cover spot or detected.
    /// </summary>
    private float alpha;
    /// <summary>
    /// Displayed opacity, eased toward the target by LerpAlpha.
    /// </summary>
    private float alphaLerped;
    private bool detected;

    public void Init()
    {
        img = GetComponent<Image>();
        this.gameObject.SetActive(false);

        alpha = 0f;
        alphaLerped = 0f;

        this.Resume();
    }

    public void Resume()
    {
        PlayerController player = GameController.GetInstance().GetPlayerController();

        onAttack = false;
        onAlert = false;
        previousAlert = false;
        detected = false;
        
        // On a cover spot the halo comes back at its full target opacity at once; elsewhere it
        // restarts from invisible.
        if(player != null && player.GetHumanoid().GetCurrentSpot().IsCover())
        {
            alphaLerped = alpha;
        } else
        {
            alphaLerped = 0f;
        }
        img.color = new Color(defaultColor.r, defaultColor.g, defaultColor.b, alphaLerped);
    }

    public void LaunchPNJAttack()
    {
        GameController game = GameController.GetInstance();

        HumanoidMove player = game.GetPlayerController().GetHumanoid();
        AbstractSpot currentSpot = player.GetCurrentSpot();
        // Forces the player out of the down state, both on the humanoid and in the spot parameters
        // when the spot's exact type is WalkSpot; subclasses of WalkSpot fail this type test.
        player.SetDown(false);
        if (currentSpot.GetType().Equals(typeof(WalkSpot))) {
            WalkSpot.WalkSpotDefinition parameter = ((WalkSpot)currentSpot).GetWalkSpotParameters();
            parameter.down = false;
        }

        // The red sound plays only on the first attack call and only inside a cover zone.
        if (!onAttack && game.IsOnCoverZone())
        {
            game.PlayGlobalSound("Play_detection_redTrigger", false);
        }
        
        onAttack = true;
    }

    public void OnAlert()
    {
        GameController game = GameController.GetInstance();

        if (!previousAlert && !onAlert && !onAttack && game.IsOnCoverZone())
        {
            game.PlayGlobalSound("Play_detection_yellowTrigger", false);
        }
        
        onAlert = true;
    }

    public void Loop()
    {
        PlayerController player = GameController.GetInstance().GetPlayerController();
        if(player != null)
        {
            AbstractSpot currentSpot = player.GetHumanoid().GetCurrentSpot();
            
            // Target opacity is the halo alpha while in cover or detected, fully opaque on a
            // FollowSpot, and zero otherwise.
            if(currentSpot.IsCover() || onAttack || onAlert)
            {
                this.LerpAlpha(this.alpha);
            } else if (currentSpot.GetType().Equals(typeof(FollowSpot)))
            {
                this.LerpAlpha(1f);
            }else
            {
                this.LerpAlpha(0f);
            }
            
        } else
        {
            this.LerpAlpha(0f);
        }


        // LerpAlpha snaps to its target once within one step, so exactly zero is reached and the
        // object can be hidden.
        if (alphaLerped == 0f)
        {
            this.gameObject.SetActive(false);
        } else
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            if (onAttack)
            {
                img.color = new Color(attackColor.r, attackColor.g, attackColor.b, alphaLerped);
            } else if(onAlert)
            {
                img.color = new Color(alertColor.r, alertColor.g, alertColor.b, alphaLerped);
            } else
            {
                img.color = new Color(defaultColor.r, defaultColor.g, defaultColor.b, alphaLerped);
            }
        }

        // detected is captured before onAlert is cleared, so IsOnAlertOrAttack reports this
        // frame's alert.
        detected = onAlert || onAttack;

        previousAlert = onAlert;
        onAlert = false;
    }


    /// <summary>
    /// Moves alphaLerped toward newAlpha by at most 2 × deltaTime per call, so a full fade from 0
    /// to 1 takes about half a second. Example: deltaTime 0.02 gives steps of 0.04, so from 0.5
    /// toward 1 the value becomes 0.54, and from 0.98 it lands on 1.
    /// </summary>
    private void LerpAlpha(float newAlpha)
    {
        float mod = Time.deltaTime * 2;
        if (newAlpha > this.alphaLerped + mod)
        {
            this.alphaLerped += mod;
        }
        else
        {
            if (newAlpha < this.alphaLerped - mod)
            {
                this.alphaLerped -= mod;
            }
            else
            {
                this.alphaLerped = newAlpha;
            }
        }         
    }

    /// <summary>
    /// The infiltration sound plays only when the alpha goes from exactly zero to a positive value.
    /// </summary>
    public void SetHaloAlpha(float haloAlpha)
    {
        if (haloAlpha > 0 && this.alpha == 0f)
        { 
            GameController.GetInstance().PlayGlobalSound("Play_mode_infiltration", false);
        }
        this.alpha = haloAlpha; 
    }

    public bool IsOnAlertOrAttack()
    {
        return this.detected;
    }

    public bool IsOnAttack()
    {
        return this.onAttack;
    }
}
