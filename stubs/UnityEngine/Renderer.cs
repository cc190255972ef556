// Stand-in for Unity's Renderer (engine): not the real library.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
        public ShadowCastingMode shadowCastingMode;
    }
}
