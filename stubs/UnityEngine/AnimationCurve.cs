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
                    // Flat tangents, as Unity gives a key made from a time and a value.
                    float s = (time - k0.time) / (k1.time - k0.time);
                    return k0.value + (k1.value - k0.value) * s * s * (3f - 2f * s);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
