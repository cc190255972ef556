// Stand-in for Unity's Texture (engine): not the real library.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode;
    }
}
