// Stand-in for Unity's WaitForEndOfFrame (engine): not the real library.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame
    {
    }
}
