/*
 * Serves saves from an in-memory cache of file contents. Disk work goes through a queue of load,
 * save and delete operations that a PCSaveManager executes. PreLoadData queues a load for each
 * known file, and each Loop call runs at most one queued operation. SaveFile and DeleteFile update
 * the cache at once, queue the disk operation and then call Loop. LoadFile reads only the cache,
 * so a file's content is visible only after its load has run or after it has been saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PS4SaveManager : AbstractSaveManager
{
    /// <summary>
    /// One queued disk request; save is meaningful only for SAVE.
    /// </summary>
    public class PS4SaveOperation
    {
        public PS4SaveOperationType operationType;
        public string fileName;
        public string save;

        public PS4SaveOperation(PS4SaveOperationType newOperationType, string newFileName, string newSave)
        {
            operationType = newOperationType;
            fileName = newFileName;
            save = newSave;
        }
    }
    public enum PS4SaveOperationType
    {
        LOAD,
        SAVE,
        DELETE
    }
    
    /// <summary>
    /// filesToLoad, fileDirs and fileTitles are parallel arrays: entry i of each describes the same
    /// file, so all three must keep the same length and order. There are 13 entries: three slots,
    /// each with journal, places and their backups, plus settings.
    /// </summary>
    private static string[] filesToLoad = new string[] { "journal_0.cos", "journal_0_backup.cos", "places_0.cos", "places_0_backup.cos", "journal_1.cos",
                                                        "journal_1_backup.cos", "places_1.cos", "places_1_backup.cos", "journal_2.cos", "journal_2_backup.cos",
                                                        "places_2.cos", "places_2_backup.cos", "cos_settings.cos" };
    private static string[] fileDirs = new string[] { "Journal1", "Journal1Backup", "Save1", "Save1Backup", "Journal2",
                                                        "Journal2Backup", "Save2", "Save2Backup", "Journal3", "Journal3Backup",
                                                        "Save3", "Save3Backup", "CosSettings"};
    private static string[] fileTitles = new string[] { "Journal Data 1", "Journal Data 1 (Backup)", "Save Data 1", "Save Data 1 (Backup)", "Journal Data 2",
                                                        "Journal Data 2 (Backup)", "Save Data 2", "Save Data 2 (Backup)", "Journal Data 3", "Journal Data 3 (Backup)",
                                                        "Save Data 3", "Save Data 3 (Backup)", "Settings" };

    /// <summary>
    /// Latest known content for each file name; LoadFile returns this, not the disk content.
    /// </summary>
    private Dictionary<string, string> saveByFiles;
    private Dictionary<string, string> dirByFiles;
    private Dictionary<string, string> titleByFiles;
    /// <summary>
    /// File names marked corrupted; SaveFile queues a delete ahead of the save for these.
    /// </summary>
    private HashSet<string> corruptedFiles;
    private Queue<PS4SaveOperation> operations;
    /// <summary>
    /// Name of the file of the last LOAD or SAVE dequeued.
    /// </summary>
    private string nextfile;
    private PCSaveManager pcSaveManager;

    /// <summary>
    /// Builds the name lookups; Dictionary.Add throws if a name appears twice in filesToLoad.
    /// </summary>
    public PS4SaveManager():base()
    {
        pcSaveManager = new PCSaveManager("");
        saveByFiles = new Dictionary<string, string>();
        dirByFiles = new Dictionary<string, string>();
        titleByFiles = new Dictionary<string, string>();
        operations = new Queue<PS4SaveOperation>();
        corruptedFiles = new HashSet<string>();
        for (int i = 0; i < filesToLoad.Length; i++)
        {
            dirByFiles.Add(filesToLoad[i], fileDirs[i]);
            titleByFiles.Add(filesToLoad[i], fileTitles[i]);
        }
    }

    /// <summary>
    /// Queues a load for each of the 13 files but runs only the first one now; the rest need
    /// further Loop calls.
    /// </summary>
    public void PreLoadData()
    {
        foreach (string fileName in filesToLoad)
            operations.Enqueue(new PS4SaveOperation(PS4SaveOperationType.LOAD, fileName, ""));

        Loop();
    }

    /// <summary>
    /// Runs one queued operation per call in FIFO order, and none while IsBusy reports work in
    /// flight. For example, after PreLoadData, 12 more calls are needed before every file is
    /// cached.
    /// </summary>
    public void Loop()
    {
        if (!IsBusy())
        {
            if (operations.Count > 0)
            {
                PS4SaveOperation operation = operations.Dequeue();
                switch (operation.operationType)
                {
                    case PS4SaveOperationType.LOAD:
                        nextfile = operation.fileName;
                        // Removing any existing entry first keeps Add from throwing when a file is
                        // loaded a second time.
                        if (saveByFiles.ContainsKey(nextfile))
                            saveByFiles.Remove(nextfile);
                        {
                            bool ignore;
                            saveByFiles.Add(nextfile, pcSaveManager.LoadFile(nextfile, out ignore));
                        }
                        break;

                    case PS4SaveOperationType.SAVE:
                        nextfile = operation.fileName;
                        // Writes the content captured when the operation was queued, not the
                        // current cache entry.
                        pcSaveManager.SaveFile(operation.fileName, operation.save);
                        break;

                    case PS4SaveOperationType.DELETE:
                        pcSaveManager.DeleteFile(operation.fileName);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// True while anything is still queued; callers can poll it before relying on the disk state.
    /// </summary>
    public bool HasOperationInProgress()
    {
        return IsBusy() || operations.Count > 0;
    }

    private bool IsBusy()
    {
        return false;
    }

    /// <summary>
    /// Reads only the cache; a file never loaded or saved gives an empty string, and isCorrupted is
    /// set to false.
    /// </summary>
    public string LoadFile(string fileName, out bool isCorrupted)
    {
        if (!saveByFiles.TryGetValue(fileName, out string save))
            save = "";
        isCorrupted = false;
        return isCorrupted ? "" : save;
    }

    /// <summary>
    /// The cache is updated first, so LoadFile sees the new content at once, and the disk write
    /// follows later. For a corrupted file the DELETE is queued ahead of the SAVE, so the old file
    /// is removed before the new one is written. Returns true because the write has only been
    /// queued.
    /// </summary>
    public bool SaveFile(string fileName, string save)
    {
        if (corruptedFiles.Contains(fileName))
        {
            corruptedFiles.Remove(fileName);
            operations.Enqueue(new PS4SaveOperation(PS4SaveOperationType.DELETE, fileName, ""));
        }
        if (saveByFiles.ContainsKey(fileName))
            saveByFiles.Remove(fileName);
        saveByFiles.Add(fileName, save);
        operations.Enqueue(new PS4SaveOperation(PS4SaveOperationType.SAVE, fileName, save));
        Loop();
        return true;
    }

    /// <summary>
    /// Drops the file from the cache and from the corrupted set, so LoadFile returns empty at once,
    /// then queues the disk delete.
    /// </summary>
    public void DeleteFile(string fileName)
    {
        if (corruptedFiles.Contains(fileName))
            corruptedFiles.Remove(fileName);
        if (saveByFiles.ContainsKey(fileName))
            saveByFiles.Remove(fileName);
        operations.Enqueue(new PS4SaveOperation(PS4SaveOperationType.DELETE, fileName, ""));
        Loop();
    }

    /// <summary>
    /// Encrypt and Decrypt both return their input unchanged.
    /// </summary>
    public string Encrypt(string input)
    {
        return input;
    }

    public string Decrypt(string input)
    {
        return input;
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
        return false;
    }
}
