/*
 * Contract for meshes drawn into the post-effect buffer; OnlyOneFrame true removes them after one
 * draw.
 */
using UnityEngine.Rendering;

public interface AbstractPostEffectMaskMesh
{
    void DrawOnFX(CommandBuffer commandBuffer, bool isBloom);
    bool OnlyOneFrame();
}
