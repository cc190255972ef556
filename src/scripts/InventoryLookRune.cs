/*
 * Rune inscription on an inventory item that supplies rune tooltip data from its Inscription and
 * draws runeMesh into the bloom pass. GetPosition projects the stored anchor to the screen on
 * every call, so only the anchor needs RefreshAnchor when the item moves. The rune counts as
 * displayed only while the inventory is open, and never as a key rune.
 */
using UnityEngine;
using UnityEngine.Rendering;

// Rune written on an inventory item
public class InventoryLookRune : MonoBehaviour, AbstractRuneTip, AbstractPostEffectMaskMesh
{
    public Inscription inscription;
    public Vector3 bulleOffset;
    public MeshRenderer runeMesh;

    private Vector3 anchor;

    // The item turns: the anchor follows it
    public void RefreshAnchor()
    {
        anchor = LookRune.ComputeAnchor(GetComponent<Collider>(), transform, bulleOffset);
    }

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        // Drawn with the rune bloom material, without checking whether the inventory is open.
        commandBuffer.DrawRenderer(runeMesh, GameController.GetInstance().GetUIController().runeBloomMat);
    }

    // Added again each frame while the rune is looked at
    public bool OnlyOneFrame()
    {
        return true;
    }

    public Vector3 GetPosition()
    {
        return GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(anchor);
    }

    public int[] GetRunes()
    {
        // All the tooltip data come from the one SpeechLine, inscription.inscription, which
        // GetSpeechLine returns whole.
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

    public bool IsDisplayed()
    {
        return GameController.GetInstance().GetInventory().IsOpened();
    }

    public int GetInstanceId()
    {
        // The id comes from the GameObject, not from this component.
        return gameObject.GetInstanceID();
    }
}
