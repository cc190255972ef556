// Stand-in for Unity's Collider (engine): not the real library.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The world-space box around the collider, the only shape the stand-in's physics knows.
        internal abstract void StandInBounds(out Vector3 min, out Vector3 max);

        public Bounds bounds
        {
            get
            {
                StandInBounds(out Vector3 min, out Vector3 max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            StandInBounds(out Vector3 min, out Vector3 max);
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }
    }
}
