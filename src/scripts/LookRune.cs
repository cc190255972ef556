/*
 * A world inscription the player can hover and open in the journal. Init caches the collider,
 * places the bubble anchor and disables the collider; Activate then turns hovering on and
 * registers the runes with their language. OnEnter and AutoExit are a pair that add and remove the
 * rune from the tooltip, the input UI and the bloom mask. DrawOnFX draws the rune mesh with the
 * bloom material while in game.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class LookRune : MonoBehaviour, AbstractRuneTip, AbstractPostEffectMaskMesh, OverableUI
{
    public Inscription inscription;
    public Vector3 bulleOffset;
    public MeshRenderer runeMesh;

    private Collider runeCollider;
    /// <summary>
    /// A world point for the bubble; GetPosition projects it to the screen on each call.
    /// </summary>
    private Vector3 anchor;

    /// <summary>
    /// The offset turns with the origin but is not scaled: with offset (0, 1, 0) and an origin
    /// turned 90 degrees about Z, the anchor sits at origin + (-1, 0, 0).
    /// </summary>
    public static Vector3 ComputeAnchor(Transform origin, Vector3 offset)
    {
        return origin.position + origin.rotation * offset;
    }

    /// <summary>
    /// The same as above, but starting from the collider's world bounds center instead of the
    /// transform position.
    /// </summary>
    public static Vector3 ComputeAnchor(Collider collider, Transform origin, Vector3 offset)
    {
        return collider.bounds.center + origin.rotation * offset;
    }

    public void Init()
    {
        runeCollider = GetComponent<Collider>();
        // Resume, Activate and IsDisplayed all use runeCollider, so Init must run before them.
        anchor = ComputeAnchor(runeCollider, transform, bulleOffset);
        Activate(false);
    }

    public void Resume()
    {
        // Recomputed because the bounds center follows the object when it moves.
        anchor = ComputeAnchor(runeCollider, transform, bulleOffset);
    }

    public void Activate(bool isActive)
    {
        // The collider's enabled flag is the displayed state read by IsDisplayed, and each
        // activation adds the runes to the language data again.
        runeCollider.enabled = isActive;
        if (isActive)
        {
            GetLanguage().AddRunes(GetSpeechLine());
        }
    }

    public void OnEnter()
    {
        GameController gameController = GameController.GetInstance();
        gameController.GetUIController().toolTipUI.EnterRune(this);
        gameController.GetInputsController().EnterUI(this);
        PostEffectMaskRenderer.AddBloom(this);
    }

    public bool AutoExit(bool forceExit)
    {
        GameController gameController = GameController.GetInstance();
        // Undoes the three registrations made in OnEnter and always reports the exit as done.
        gameController.GetUIController().toolTipUI.ExitRune(this);
        gameController.GetInputsController().ExitUI(this);
        PostEffectMaskRenderer.RemoveBloom(this);
        return true;
    }

    public void CheckClick()
    {
        // A click counts only while the rune is displayed, that is, while its collider is on and
        // the journal is closed.
        if (IsDisplayed() && GameController.GetInstance().GetInputsController().OnOpenJournalClic())
        {
            TryOpenJournal();
        }
    }

    public bool TryOpenJournal()
    {
        GameController gameController = GameController.GetInstance();
        gameController.PlayGlobalSound("Play_journal_open", false);
        // With no tips array, the journal opens on this rune alone, at index 0.
        LookInteractive.OpenJournal(this, null);
        // The tooltip and UI entry are dropped here; the bloom is removed only by AutoExit.
        gameController.GetUIController().toolTipUI.ExitRune(this);
        gameController.GetInputsController().ExitUI(this);
        return true;
    }

    public bool IsDisplayed()
    {
        return runeCollider.enabled && GameController.GetInstance().GetJournal().IsClosed();
    }

    public InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.RUNES;
    }

    public bool ForceCusorOn()
    {
        return false;
    }

    public void OnOver()
    {
        GameController.GetInstance().PlayGlobalSound("Play_world_rune_hover", true);
    }

    public int GetInstanceId()
    {
        return gameObject.GetInstanceID();
    }

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        GameController gameController = GameController.GetInstance();
        // Outside the game nothing is drawn.
        if (gameController.IsInGame())
        {
            commandBuffer.DrawRenderer(runeMesh, gameController.GetUIController().runeBloomMat);
        }
    }

    public bool OnlyOneFrame()
    {
        return false;
    }

    public Vector3 GetPosition()
    {
        // Returns screen pixels, with z as the distance from the camera.
        return GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(anchor);
    }

    public int[] GetRunes()
    {
        return inscription.inscription.runes;
    }

    public string GetTranslation(I18nType type)
    {
        return inscription.inscription.i18n.GetTranslation(type);
    }

    public LanguageData GetLanguage()
    {
        return GameController.GetInstance().GetLanguageController().GetLanguageData(inscription.inscription.language);
    }

    public LanguageType GetLanguageType()
    {
        return inscription.inscription.language;
    }

    public SpeechLine GetSpeechLine()
    {
        return inscription.inscription;
    }

    public bool IsKeyRune()
    {
        return false;
    }
}
