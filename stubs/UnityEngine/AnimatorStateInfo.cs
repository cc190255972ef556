// Stand-in for Unity's AnimatorStateInfo (engine): not the real library.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; }

        internal AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }
    }
}
