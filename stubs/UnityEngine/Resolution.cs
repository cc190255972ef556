// Stand-in for Unity's Resolution (engine): not the real library.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
