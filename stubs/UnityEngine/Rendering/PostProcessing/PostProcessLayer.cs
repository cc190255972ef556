// Stand-in for PostProcessing's PostProcessLayer (renderer): not the real library.
namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Nothing is rendered here, since the mode and settings are only stored, while the package's
    /// layer applies the chosen antialiasing to the camera image.
    /// </summary>
    public class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing
        {
            None,
            FastApproximateAntialiasing,
            SubpixelMorphologicalAntialiasing
        }

        public Antialiasing antialiasingMode;
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
    }
}
