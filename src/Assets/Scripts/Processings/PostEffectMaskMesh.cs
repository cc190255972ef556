/*
 * Registers itself in the renderer's static bloom list on enable and leaves it on disable. While
 * listed it draws its own Renderer with postEffectMaskMaterial each frame, and OnlyOneFrame false
 * keeps it there.
 */
using UnityEngine;
using UnityEngine.Rendering;

// Mesh always drawn in the bloom while it is enabled
public class PostEffectMaskMesh : MonoBehaviour, AbstractPostEffectMaskMesh
{
    public Material postEffectMaskMaterial;

    public void OnEnable()
    {
        PostEffectMaskRenderer.AddBloom(this);
    }

    public void OnDisable()
    {
        PostEffectMaskRenderer.RemoveBloom(this);
    }

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        // Needs a Renderer on the same GameObject; it is looked up on every draw.
        commandBuffer.DrawRenderer(GetComponent<Renderer>(), postEffectMaskMaterial);
    }

    public bool OnlyOneFrame()
    {
        return false;
    }
}
