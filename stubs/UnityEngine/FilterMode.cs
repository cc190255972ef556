// Stand-in for Unity's FilterMode (engine): not the real library.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point
    }
}
