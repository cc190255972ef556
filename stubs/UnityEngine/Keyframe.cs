// Stand-in for Unity's Keyframe (engine): not the real library.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
    }
}
