// Stand-in for Unity's NavMesh (engine): not the real library.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The stand-in world is one flat NavMesh everywhere, of area 0 (Walkable) but in the boxes of other
        // areas that the scenes hold: a point samples to itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            StandInNavMeshArea box = (StandInNavMeshArea)StandIn.components.Find(c => c is StandInNavMeshArea area && c.gameObject.activeInHierarchy && area.Contains(sourcePosition));
            hit = new NavMeshHit { position = sourcePosition, mask = 1 << (box == null ? 0 : box.area) };
            return (areaMask & hit.mask) != 0;
        }
    }
}
