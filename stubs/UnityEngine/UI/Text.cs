// Stand-in for Unity's UI Text (engine): not the real library.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
    }
}
