// Stand-in for Unity's RenderTextureFormat (engine): not the real library.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        Default = 7
    }
}
