/*
 * Holds one save slot, in memory and on disc, through the save manager. A file is the md5 of the
 * rest, then a header of version, date, time and demo flag, then the save body. A bad hash or a
 * wrong version leaves an empty, invalid slot, while an empty file gives an empty, valid one. Save
 * stamps the current date and time and writes through ForceSave, which records whether the disc
 * write succeeded.
 */
using System;

public class SessionSave
{
    private const string FILE_EXTENSION = ".cos";

    private AbstractSaveManager saveManager;
    private string fileName;
    private int fileVersion;
    private string save;
    private string lastSaveDate;
    private string lastSaveTime;
    private bool isDemo;
    private bool isValid;
    private bool isValidOnDisc;

    public SessionSave(AbstractSaveManager newSaveManager, string newFileName, int newFileVersion)
    {
        saveManager = newSaveManager;
        fileName = newFileName + FILE_EXTENSION;
        fileVersion = newFileVersion;
        Load(saveManager.LoadFile(fileName, out bool isCorrupted));
        // A file the save manager reports as corrupted is invalid even when its contents parse;
        // isValidOnDisc starts equal to isValid.
        isValid = isValid && !isCorrupted;
        isValidOnDisc = isValid;
    }

    // File: md5@version=date=time=demo@save, the md5 taken on what follows it
    private void Load(string file)
    {
        save = "";
        lastSaveDate = "";
        lastSaveTime = "";
        isDemo = false;
        // Only an empty file counts as valid without parsing, so a new or deleted slot is usable
        // while unreadable content is not.
        isValid = file.Equals("");
        // Split into at most three parts, so a save body that contains the header separator stays
        // whole in parts[2].
        string[] parts = file.Split(GameSave.SEPARATOR_HEADER.ToCharArray(), 3);
        if (parts.Length == 3 && parts[0].Equals(Utils.GetMD5Hash(parts[1] + GameSave.SEPARATOR_HEADER + parts[2])))
        {
            string[] header = parts[1].Split(GameSave.SEPARATOR_D.ToCharArray());
            // The version must match exactly; on any mismatch, save stays empty and isValid keeps
            // its earlier false value.
            if (header.Length == 4 && header[0].Equals(fileVersion.ToString()))
            {
                lastSaveDate = header[1];
                lastSaveTime = header[2];
                isDemo = header[3].Equals("1");
                save = parts[2];
                isValid = true;
            }
        }
    }

    public bool IsValidSave()
    {
        return isValid;
    }

    public bool IsValidSaveOnDisc()
    {
        return isValidOnDisc;
    }

    public bool IsEmptySave()
    {
        return save.Equals("");
    }

    public bool CanBeLoadOnDemo()
    {
        return IsEmptySave() || isDemo;
    }

    public bool TryCopySaveInfos(SessionSave other)
    {
        if (other.isValid)
        {
            save = other.save;
            lastSaveDate = other.lastSaveDate;
            lastSaveTime = other.lastSaveTime;
            isDemo = other.isDemo;
            isValid = true;
        }
        return other.isValid;
    }

    public void ClearSave()
    {
        saveManager.DeleteFile(fileName);
        Load("");
        // Load("") resets every field and marks the slot valid, and with the file deleted the disc
        // state is counted as valid too.
        isValidOnDisc = true;
    }

    public string GetSave()
    {
        return save;
    }

    public bool Save(string newSave, bool newIsDemo)
    {
        DateTime now = DateTime.Now;
        save = newSave;
        lastSaveDate = now.ToString("dd/MM/yyyy");
        lastSaveTime = now.ToString("HH:mm");
        isValid = true;
        return ForceSave(newIsDemo);
    }

    public bool ForceSave(bool newIsDemo)
    {
        isDemo = newIsDemo;
        // Date and time are written as stored, so a slot filled through TryCopySaveInfos keeps the
        // copied timestamps when it is forced to disc.
        string data = fileVersion + GameSave.SEPARATOR_D + lastSaveDate + GameSave.SEPARATOR_D + lastSaveTime + GameSave.SEPARATOR_D + (isDemo ? "1" : "0") + GameSave.SEPARATOR_HEADER + save;
        isValidOnDisc = saveManager.SaveFile(fileName, Utils.GetMD5Hash(data) + GameSave.SEPARATOR_HEADER + data);
        return isValidOnDisc;
    }

    public string GetLastSaveDate()
    {
        return lastSaveDate;
    }

    public string GetLastSaveTime()
    {
        return lastSaveTime;
    }
}
