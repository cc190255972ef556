// Stand-in for Unity's ShadowResolution (engine): not the real library.
namespace UnityEngine
{
    public enum ShadowResolution
    {
        Low,
        Medium,
        High,
        VeryHigh
    }
}
