// Stand-in for Unity's UI Image (engine): not the real library.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
