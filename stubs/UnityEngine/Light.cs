// Stand-in for Unity's Light (engine): not the real library.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
