// Stand-in for Unity's Physics (engine): not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Queries test the world-space boxes around the enabled colliders of active GameObjects, triggers included
    // (Unity's default "queries hit triggers").
    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            foreach (Collider collider in Live(layerMask))
            {
                if (Cast(collider, origin, direction, 0, out float distance, out Vector3 normal) && distance >= 0 && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        // The sphere is swept as a box of its size. A collider it overlaps at the start is hit at distance 0 and point zero, as in Unity.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            direction = direction.normalized;
            foreach (Collider collider in Live(layerMask))
            {
                if (Cast(collider, origin, direction, radius, out float distance, out Vector3 normal) && distance <= maxDistance)
                {
                    hits.Add(distance < 0 ? new RaycastHit { normal = -direction, collider = collider } : new RaycastHit { point = origin + direction * distance - normal * radius, normal = normal, distance = distance, collider = collider });
                }
            }
            return hits.ToArray();
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask)
        {
            StandInBox(Vector3.zero, halfExtents, corner => center + orientation * corner, out Vector3 min, out Vector3 max);
            return Live(layermask).Exists(collider => Overlap(collider, min, max));
        }

        // Unity reports a trigger pair only when one side has a Rigidbody, never between colliders of one body. The stand-in has
        // no Rigidbody: every trigger whose box overlaps another collider's is reported, except two colliders of one GameObject
        // or of a GameObject and its ancestor, which are taken as one body. A pair with a side disabled or destroyed is dropped
        // without OnTriggerExit, as in Unity.
        internal static void StandInStep()
        {
            List<Collider> live = Live(-1);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                live[i].StandInBounds(out Vector3 min, out Vector3 max);
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    if ((a.isTrigger || b.isTrigger) && !OneBody(a.transform, b.transform) && !OneBody(b.transform, a.transform) && Overlap(b, min, max))
                    {
                        now.Add((a, b));
                        Send(touching.Remove((a, b)) | touching.Remove((b, a)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (live.Contains(a) && live.Contains(b))
                {
                    Send("OnTriggerExit", a, b);
                }
            }
            touching = now;
        }

        internal static void StandInBox(Vector3 center, Vector3 extents, Func<Vector3, Vector3> toWorld, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = toWorld(center + new Vector3((i & 1) == 0 ? -extents.x : extents.x, (i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z));
                min = new Vector3(Mathf.Min(min.x, corner.x), Mathf.Min(min.y, corner.y), Mathf.Min(min.z, corner.z));
                max = new Vector3(Mathf.Max(max.x, corner.x), Mathf.Max(max.y, corner.y), Mathf.Max(max.z, corner.z));
            }
        }

        private static List<Collider> Live(int layerMask)
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0)
                {
                    live.Add(collider);
                }
            }
            return live;
        }

        // Slab test of a ray against the collider's box grown by radius: enter is the distance where the ray comes in
        // (negative when it starts inside), normal the face it comes through.
        private static bool Cast(Collider collider, Vector3 origin, Vector3 direction, float radius, out float enter, out Vector3 normal)
        {
            collider.StandInBounds(out Vector3 min, out Vector3 max);
            float[] from = { origin.x, origin.y, origin.z };
            float[] toward = { direction.x, direction.y, direction.z };
            float[] low = { min.x - radius, min.y - radius, min.z - radius };
            float[] high = { max.x + radius, max.y + radius, max.z + radius };
            float exit = float.PositiveInfinity;
            enter = float.NegativeInfinity;
            normal = -direction;
            for (int axis = 0; axis < 3; axis++)
            {
                if (toward[axis] == 0)
                {
                    if (from[axis] < low[axis] || from[axis] > high[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float near = ((toward[axis] > 0 ? low[axis] : high[axis]) - from[axis]) / toward[axis];
                exit = Mathf.Min(exit, ((toward[axis] > 0 ? high[axis] : low[axis]) - from[axis]) / toward[axis]);
                if (near > enter)
                {
                    enter = near;
                    float[] face = new float[3];
                    face[axis] = toward[axis] > 0 ? -1 : 1;
                    normal = new Vector3(face[0], face[1], face[2]);
                }
            }
            return enter <= exit && exit >= 0;
        }

        private static bool Overlap(Collider collider, Vector3 min, Vector3 max)
        {
            collider.StandInBounds(out Vector3 low, out Vector3 high);
            return low.x <= max.x && high.x >= min.x && low.y <= max.y && high.y >= min.y && low.z <= max.z && high.z >= min.z;
        }

        private static bool OneBody(Transform ancestor, Transform transform)
        {
            for (; transform != null; transform = transform.parent)
            {
                if (transform == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Send(string message, Collider a, Collider b)
        {
            a.gameObject.StandInSend(message, b);
            b.gameObject.StandInSend(message, a);
        }
    }
}
