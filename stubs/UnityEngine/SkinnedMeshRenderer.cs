// Stand-in for Unity's SkinnedMeshRenderer (engine): not the real library.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
}
