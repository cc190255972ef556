// Stand-in only (Unity bakes areas into the NavMesh asset): a box of the flat NavMesh that is of another area
// than Walkable (0), such as a portal's; it lives and dies with its scene object.
namespace UnityEngine.AI
{
    public class StandInNavMeshArea : Component
    {
        public Vector3 size = Vector3.one;
        public int area;

        internal bool Contains(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            return Mathf.Abs(offset.x) <= size.x * 0.5f && Mathf.Abs(offset.y) <= size.y * 0.5f && Mathf.Abs(offset.z) <= size.z * 0.5f;
        }
    }
}
