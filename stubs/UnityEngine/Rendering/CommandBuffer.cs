// Stand-in for Unity's CommandBuffer (engine): not the real library.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    // Nothing is drawn: the draws are recorded until Clear.
    public class CommandBuffer
    {
        public readonly List<(Renderer renderer, Material material, int submeshIndex)> standInDraws = new List<(Renderer, Material, int)>();

        public void Clear()
        {
            standInDraws.Clear();
        }

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0)
        {
            standInDraws.Add((renderer, material, submeshIndex));
        }
    }
}
