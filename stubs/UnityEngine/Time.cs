// Stand-in for Unity's Time (engine): not the real library.
namespace UnityEngine
{
    // Each StandIn.RunFrame lasts a sixtieth of a second.
    public static class Time
    {
        private const float frame = 1f / 60;

        public static float time { get; private set; }
        public static float deltaTime => frame * timeScale;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }
}
