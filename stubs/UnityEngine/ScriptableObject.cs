// Stand-in for Unity's ScriptableObject (engine): not the real library.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
