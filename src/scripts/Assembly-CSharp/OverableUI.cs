/// <summary>
/// UI element that can be hovered, clicked, exited and identified by instance id.
/// </summary>
public interface OverableUI
{
    bool AutoExit(bool forceExit);
    InteractiveCursorType GetCursorType();
    void CheckClick();
    bool IsDisplayed();
    bool ForceCusorOn();
    void OnOver();
    bool TryOpenJournal();
    int GetInstanceId();
}
