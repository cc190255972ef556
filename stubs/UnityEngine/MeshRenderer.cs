// Stand-in for Unity's MeshRenderer (engine): not the real library.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
