// Stand-in for Unity's Mesh (engine): not the real library.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
