// Stand-in for Unity's NavMeshObstacle (engine): not the real library.
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}
