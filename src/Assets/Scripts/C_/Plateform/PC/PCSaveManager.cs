/*
 * Keeps each save as a text file in a folder named after the account, under Unity's persistent
 * data path. A missing file loads as an empty string, and any read exception also gives empty but
 * flags corruption. Saving creates the folder first and reports a failure as false. The manager
 * needs no loop or end work and is ready at once.
 */
using System;
using System.IO;
using UnityEngine;

public class PCSaveManager : AbstractSaveManager
{
    private string saveDirectory;

    public PCSaveManager(string accountName)
    {
        saveDirectory = Path.Combine(Application.persistentDataPath, accountName);
    }

    public string LoadFile(string fileName, out bool isCorrupted)
    {
        isCorrupted = false;
        try
        {
            string path = Path.Combine(saveDirectory, fileName);
            // A missing file is not corrupt: it returns an empty string with isCorrupted left
            // false.
            return File.Exists(path) ? File.ReadAllText(path) : "";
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
            // CreateDirectory does nothing when the folder exists, so only the first save creates
            // it.
            Directory.CreateDirectory(saveDirectory);
            File.WriteAllText(Path.Combine(saveDirectory, fileName), save);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public void DeleteFile(string fileName)
    {
        string path = Path.Combine(saveDirectory, fileName);
        if (File.Exists(path))
            File.Delete(path);
    }

    public void Loop()
    {
    }

    public void OnEnd()
    {
    }

    public bool IsInitialized()
    {
        return true;
    }

    public bool HasLoadDemoSave()
    {
        return false;
    }
}
