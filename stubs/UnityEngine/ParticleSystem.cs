// Stand-in for Unity's ParticleSystem (engine): not the real library.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Plays on awake, as Unity's default; no particle is simulated or drawn.
        public bool isPlaying { get; private set; } = true;

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // No particle is simulated, so there is none to remove.
        public void Clear()
        {
        }
    }
}
