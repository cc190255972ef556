/// <summary>
/// Interface for interactives notified through OnOver.
/// </summary>
public interface OverableInteractive
{
    void OnOver();
}
