// Stand-in for Unity's TextureFormat (engine): not the real library.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }
}
