// Stand-in for Unity's QualitySettings (engine): not the real library.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int qualityLevel;

        public static ShadowResolution shadowResolution;
        public static float shadowDistance;

        public static void SetQualityLevel(int index)
        {
            qualityLevel = index;
        }

        public static int GetQualityLevel()
        {
            return qualityLevel;
        }
    }
}
