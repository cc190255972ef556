/*
 * Implements the save-manager calls with no file access. LoadFile returns an empty string and
 * reports corruption only if TryInitialize throws. SaveFile encodes the content and returns true
 * unless an exception occurs. DeleteFile is a save of empty content. TryInitialize sets its flag
 * on first use.
 */
using System;
using System.Text;

public class SwitchSaveManager : AbstractSaveManager
{
    private const string mountName = "MySave";

    private bool initialized;
    private bool hasLoadDemoSave;

    public SwitchSaveManager():base()
    {
        hasLoadDemoSave = false;
    }

    public void PreLoadData()
    {
    }

    public string LoadFile(string fileName, out bool isCorrupted)
    {
        try
        {
            // isCorrupted is assigned before anything can throw, and the catch sets it to true.
            isCorrupted = false;
            TryInitialize();
            return "";
        }
        catch (Exception)
        {
            isCorrupted = true;
            return "";
        }
    }

    public bool SaveFile(string fileName, string save)
    {
        try
        {
            TryInitialize();
            Encoding.Default.GetBytes(save);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public void DeleteFile(string fileName)
    {
        // The boolean result of the empty save is discarded.
        SaveFile(fileName, "");
    }

    private void TryInitialize()
    {
        if (!initialized)
        {
            initialized = true;
        }
    }

    public string Encrypt(string input)
    {
        return input;
    }

    public string Decrypt(string input)
    {
        return input;
    }

    public void Loop()
    {
    }

    public bool HasOperationInProgress()
    {
        return false;
    }

    public void OnEnd()
    {
    }

    public void Reset()
    {
    }

    public bool IsInitialized()
    {
        return true;
    }

    public bool HasLoadDemoSave()
    {
        return hasLoadDemoSave;
    }
}
