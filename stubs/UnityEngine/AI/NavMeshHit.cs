// Stand-in for Unity's NavMeshHit (engine): not the real library.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public int mask;
    }
}
