// Stand-in for Unity's Cursor (engine): not the real library.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; }
    }
}
