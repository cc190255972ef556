// Stand-in for Unity's UI RawImage (engine): not the real library.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
