// Stand-in for Unity's AnimationCurve (engine): not the real library.
using System;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (k1, k2) => k1.time.CompareTo(k2.time));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    Keyframe k0 = keys[i - 1];
                    Keyframe k1 = keys[i];
                    if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                    {
                        return k0.value;
                    }
                    float dt = k1.time - k0.time;
                    float s = (time - k0.time) / dt;
                    float s2 = s * s;
                    float s3 = s2 * s;
                    return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                        + (3f * s2 - 2f * s3) * k1.value + (s3 - s2) * k1.inTangent * dt;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
