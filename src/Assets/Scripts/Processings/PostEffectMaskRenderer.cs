/*
 * Keeps one static list of bloom meshes, shared by every instance. Each instance attaches its own
 * command buffer to its camera before image effects and refills it every LateUpdate by drawing
 * each mesh in the list. Meshes reporting OnlyOneFrame are removed after that one draw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

// Draws the bloom meshes over the camera image
public class PostEffectMaskRenderer : MonoBehaviour
{
    private static List<AbstractPostEffectMaskMesh> blooms = new List<AbstractPostEffectMaskMesh>();

    private CommandBuffer commandBuffer;

    public static void AddBloom(AbstractPostEffectMaskMesh mesh)
    {
        // A mesh already in the list is not added twice.
        if(!blooms.Contains(mesh))
        {
            blooms.Add(mesh);
        }
    }

    public static void RemoveBloom(AbstractPostEffectMaskMesh mesh)
    {
        blooms.Remove(mesh);
    }

    public void Awake()
    {
        commandBuffer = new CommandBuffer();
        // Requires a Camera on this GameObject.
        GetComponent<Camera>().AddCommandBuffer(CameraEvent.BeforeImageEffects, commandBuffer);
    }

    public void LateUpdate()
    {
        commandBuffer.Clear();
        // Iterates over a copy so one-frame meshes can be removed from the list during the loop.
        foreach(AbstractPostEffectMaskMesh mesh in blooms.ToArray())
        {
            mesh.DrawOnFX(commandBuffer, true);
            if(mesh.OnlyOneFrame())
            {
                blooms.Remove(mesh);
            }
        }
    }
}
