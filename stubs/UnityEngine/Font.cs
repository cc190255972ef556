// Stand-in for Unity's Font (engine): not the real library.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
