/// <summary>
/// Door interactive; ForceClosed calls ForceState(0, false).
/// </summary>
public class Door : ActionInteractive
{
    public int doorLayerId;

    public void ForceClosed()
    {
        ForceState(0, false);
    }
}
