/// <summary>
/// Interactive state that subclasses drive through Init, Resume and the per-frame loop calls.
/// </summary>
public abstract class AbstractOperated : AbstractInteractiveState
{
    public abstract void Init();

    public abstract void Resume();

    public abstract void Loop();

    public abstract void LateLoop();

    public abstract void PhysicLoop();

    public abstract bool IsCinematic();
}
