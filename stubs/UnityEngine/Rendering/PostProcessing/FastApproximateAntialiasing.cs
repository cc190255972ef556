// Stand-in for PostProcessing's FastApproximateAntialiasing (renderer): not the real library.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class FastApproximateAntialiasing
    {
        public bool fastMode;
    }
}
