/*
 * Gives one save slot two streams, places and journal, each with a main file ("places_<id>",
 * "journal_<id>") and a "_backup" copy. On construction, a main file that fails validation is
 * restored from a valid backup. Each write goes to the main file first, then its contents are
 * copied into the backup and forced to disk. Reads, dates and validity checks use the main files.
 */
using System;
using UnityEngine;

public class GameSession {
    private const string PLACES_SAVED = "places_";
    private const string JOURNAL_SAVED = "journal_";
    private const string SAVE_BACKUP = "_backup";

    private const int PLACES_SAVED_VERSION = 0;
    private const int JOURNAL_SAVED_VERSION = 0;

    private SessionSave placeSave;
    private SessionSave placeBackup;

    private SessionSave journalSave;
    private SessionSave journalBackup;

    public GameSession(int saveId, AbstractSaveManager saveManager) {
        LoadSession(saveManager, PLACES_SAVED + saveId.ToString(), PLACES_SAVED_VERSION, out placeSave, out placeBackup);        
        LoadSession(saveManager, JOURNAL_SAVED + saveId.ToString(), JOURNAL_SAVED_VERSION, out journalSave, out journalBackup);
    }

    private void LoadSession(AbstractSaveManager saveManager, string fileName, int fileVersion, out SessionSave sessionSave, out SessionSave sessionBackup) {
        sessionSave = new SessionSave(saveManager, fileName, fileVersion);
        sessionBackup = new SessionSave(saveManager, fileName + SAVE_BACKUP, fileVersion);
        // Restores only when the main file is invalid and the backup is valid; if both are
        // invalid, the main file is left as it is.
        if(!sessionSave.IsValidSave() && sessionBackup.IsValidSave()) {
            sessionSave.TryCopySaveInfos(sessionBackup);
        }
    }

    public void ClearSave() {
        placeSave.ClearSave();
        placeBackup.ClearSave();

        journalSave.ClearSave();
        journalBackup.ClearSave();
    }

    public string GetPlacesSave() {
        return placeSave.GetSave();
    }
    public void SavePlaces(string save, bool isDemo) {
        SaveSession(placeSave, placeBackup, save, isDemo);
    }

    public void SaveJournal(string save, bool isDemo) {
        // A failed journal write marks the language data as still needing a save, so the next
        // journal check tries again.
        if(!SaveSession(journalSave, journalBackup, save, isDemo)) {
            GameController.GetInstance().GetLanguageController().ForceNeedSave();
        }
    }

    /// <summary>
    /// Blank or whitespace-only text is never written. Returns true only when the main save, the
    /// copy into the backup and the forced backup write all succeed. Because &amp;&amp; stops
    /// early, a failed main save leaves the backup as it was.
    /// </summary>
    private bool SaveSession(SessionSave sessionSave, SessionSave sessionBackup, string save, bool isDemo) {
        if(!save.Trim().Equals("")) {
            if(sessionSave.Save(save, isDemo) && sessionBackup.TryCopySaveInfos(sessionSave) && sessionBackup.ForceSave(isDemo)) {
                return true;
            }
        }
        return false;
    }

    public string GetJournalSave() {
        return journalSave.GetSave();
    }

    /// <summary>
    /// Checks the files as stored on disk, so a journal is rewritten when either its main file or
    /// its backup is damaged.
    /// </summary>
    public bool JounralIsCorrupted() {
        return !journalSave.IsValidSaveOnDisc() || !journalBackup.IsValidSaveOnDisc();
    }

    public string GetLastSaveDate() {
        return placeSave.GetLastSaveDate();
    }
    public string GetLastSaveTime() {
        return placeSave.GetLastSaveTime();
    }

    public bool IsValidSave() {
        return placeSave.IsValidSave() && journalSave.IsValidSave();
    }
    public bool CanBeLoadOnDemo() {
        return placeSave.CanBeLoadOnDemo() && journalSave.CanBeLoadOnDemo();
    }

    public bool IsEmptyPlaceSave() {
        return placeSave.IsEmptySave();
    }
    public bool IsEmptyJournalSave() {
        return journalSave.IsEmptySave();
    }
}
