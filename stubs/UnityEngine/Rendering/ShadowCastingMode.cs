// Stand-in for Unity's ShadowCastingMode (engine): not the real library.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
