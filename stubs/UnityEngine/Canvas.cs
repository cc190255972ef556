// Stand-in for Unity's Canvas (engine): not the real library.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
        public bool pixelPerfect;
    }
}
