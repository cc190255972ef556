// Stand-in for Unity's TextAsset (engine): not the real library.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }
}
