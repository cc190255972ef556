// Stand-in for Unity's Sprite (engine): not the real library.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
