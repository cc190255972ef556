// Stand-in for Unity's NavMesh (engine): not the real library.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The stand-in world is one flat NavMesh everywhere, all of area 0 (Walkable): a point samples to itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, mask = 1 };
            return (areaMask & hit.mask) != 0;
        }
    }
}
