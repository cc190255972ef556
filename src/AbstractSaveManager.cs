/// <summary>
/// Stores save files as text by name, with loop, end and readiness hooks.
/// </summary>
public interface AbstractSaveManager
{
    string LoadFile(string fileName, out bool isCorrupted);
    bool SaveFile(string fileName, string save);
    void DeleteFile(string fileName);
    void Loop();
    void OnEnd();
    bool IsInitialized();
    bool HasLoadDemoSave();
}
