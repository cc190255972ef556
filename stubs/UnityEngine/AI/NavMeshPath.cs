// Stand-in for Unity's NavMeshPath (engine): not the real library.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; }

        internal NavMeshPath(Vector3[] corners)
        {
            this.corners = corners;
        }
    }
}
