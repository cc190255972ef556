// Stand-in for Unity's BoxCollider (engine): not the real library.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void StandInBounds(out Vector3 min, out Vector3 max)
        {
            Physics.StandInBox(center, size * 0.5f, transform.TransformPoint, out min, out max);
        }
    }
}
