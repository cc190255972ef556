// Stand-in for PostProcessing's SubpixelMorphologicalAntialiasing (renderer): not the real library.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class SubpixelMorphologicalAntialiasing
    {
        public enum Quality
        {
            Low,
            Medium,
            High
        }

        public Quality quality = Quality.High;
    }
}
