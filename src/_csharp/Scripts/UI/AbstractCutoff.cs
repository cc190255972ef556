/// <summary>
/// Operations of a cutoff effect: play, stop, loop each frame, activity check and transition
/// launch.
/// </summary>
public interface AbstractCutoff
{
    void Play();
    void Stop();
    void Loop();
    bool IsActive();
    void LaunchTransition();
}
