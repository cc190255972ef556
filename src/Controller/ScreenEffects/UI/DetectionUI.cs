/*
 * Shows a detection gauge for one assigned PNJ, kept inside the screen edges, with an arrow
 * rotated by how far it was pushed in. UpdateState advances a small state machine. HIDE shows the
 * object and enables the animator once the level is positive. ALERT swaps gauge sprites by level
 * or triggers the Stop or Pursuit animation. The other states only record the level.
 * EndDisplayAnimation and EndHideAnimation complete the DISPLAYING and HIDDING transitions, and
 * LateLoop positions the widget while a PNJ is assigned and the object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetectionUI : MonoBehaviour
{
    public Image detectionJauge;
    public Sprite[] jaugeImgs;
    public Image arrow;

    private PNJ pnj;

    private DetectionState state;
    //HIDE
    //HIDDING
    //DISPLAYING
    //ALERT
    //PURSUIT

    private Animator animator;

    private float detectionLevel;

    /// <summary>
    /// Leaves the widget unassigned, hidden and in HIDE, with the animator off and the level at
    /// zero.
    /// </summary>
    public void Init()
    {
        this.gameObject.SetActive(true);
        pnj = null;
        state = DetectionState.HIDE;

        animator = GetComponent<Animator>();
        animator.enabled = false;

        this.gameObject.SetActive(false);

        detectionLevel = 0f;
    }

    /// <summary>
    /// Resets the level and state to HIDE but leaves the object's visibility and animator as they
    /// are.
    /// </summary>
    public void Assign(PNJ newPnj)
    {
        pnj = newPnj;
        state = DetectionState.HIDE;

        detectionLevel = 0f;
    }

    /// <summary>
    /// Unlike Assign, keeps the current state.
    /// </summary>
    public void UnAssign()
    {
        pnj = null;

        detectionLevel = 0f;
    }

    public bool IsAssigned()
    {
        return pnj != null;
    }

    public void UpdateState(float newDetectionLevel)
    {
        this.detectionLevel = newDetectionLevel;

        switch (state)
        {
            case DetectionState.HIDE:
                if (this.detectionLevel > 0)
                {
                    this.gameObject.SetActive(true);
                    animator.enabled = true;
                    this.detectionJauge.sprite = this.jaugeImgs[0];
                    this.state = DetectionState.DISPLAYING;
                }
                break;
            case DetectionState.ALERT:
                if (this.detectionLevel <= 0)
                {
                    this.state = DetectionState.HIDDING;
                    this.animator.SetTrigger("Stop");
                } else if (this.detectionLevel >= 1f)
                {
                    this.state = DetectionState.PURSUIT;
                    this.animator.SetTrigger("Pursuit");
                }
                else
                {
                    // Sprite index is the level times the sprite count, truncated and clamped.
                    // Example: with 5 sprites, level 0.5 gives index 2 and level 0.95 gives index
                    // 4.
                    this.detectionJauge.sprite = this.jaugeImgs[Mathf.Clamp((int)((this.jaugeImgs.Length) * this.detectionLevel), 0, this.jaugeImgs.Length - 1)];
                }
                break;
        }
    }

    /// <summary>
    /// Starts hiding whatever the current state is.
    /// </summary>
    public void ForceQuitAttack()
    {
        this.detectionLevel = 0f;
        this.state = DetectionState.HIDDING;
        this.animator.SetTrigger("Stop");


    }

    public void EndDisplayAnimation()
    {
        this.state = DetectionState.ALERT;
    }

    /// <summary>
    /// Returns to HIDE showing the first gauge sprite, so the next display starts from the lowest
    /// level.
    /// </summary>
    public void EndHideAnimation()
    {
        this.gameObject.SetActive(false);
        this.detectionJauge.sprite = this.jaugeImgs[0];
        this.animator.enabled = false;

        this.state = DetectionState.HIDE;
    }

    public void LateLoop()
    {
        if (this.pnj != null && this.gameObject.activeSelf)
        {
            
            Vector3 pnjScreenPos = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(this.pnj.GetHumanoid().GetSpeechAnchor());
            // Margins scale from a 3840×2160 reference: at 1920×1080 they are 25 pixels
            // horizontally and 75 vertically, and the bottom edge is clamped at 0 with no margin.
            Vector2 margin = new Vector2(50f * Screen.width / 3840f, 150f * Screen.height / 2160f);
            this.transform.position = new Vector3(Mathf.Clamp(pnjScreenPos.x, margin.x, Screen.width - margin.x), Mathf.Clamp(pnjScreenPos.y, 0, Screen.height - margin.y), pnjScreenPos.z);
            // Offset between the clamped position and the PNJ's screen point; it is zero when no
            // clamping happened, which leaves the arrow unrotated.
            Vector2 dif2 = new Vector2(this.transform.position.x - pnjScreenPos.x, this.transform.position.y - pnjScreenPos.y);
            float angle;
            if (dif2.magnitude < .01f)
            {
                //pas de flèche car pnj deja au milieu de l'ecran
                angle = 0f;
            }
            else
            {
                angle = Vector2.SignedAngle(Vector2.up, dif2);
            }
            this.arrow.transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    public float GetDetectionLevel()
    {
        return this.detectionLevel;
    }

    enum DetectionState
    {
        HIDE = 0,
        HIDDING = 1,
        DISPLAYING = 2,
        ALERT = 3,
        PURSUIT = 4,
    }
}
