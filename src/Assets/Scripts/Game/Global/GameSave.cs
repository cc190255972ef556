/*
 * Holds one save slot's progress in memory: a PlaceData per place keyed by PlaceId, the place and
 * portal to start from, and the play time. It writes all of this as text through GameSession.
 * SavePlaces builds a header line "place#portal#seconds" followed by one "placeId#data" line per
 * place, and LoadPlacesData parses that same layout back. Place entries are created lazily by
 * GetPlaceData or rebuilt by LoadPlacesData, and the journal (language data) is stored separately.
 * Play time is currentInGameTime - loadedTime, so Loop must run every frame to keep it right.
 * SavePlace can defer the disk write through forcePlaceSave, and TrySaveJournal flushes it later.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameSave {
    /// <summary>
    /// Text format separators: A splits lines (header, then one line per place or journal entry), B
    /// splits fields inside a line, and C and E split the rune entries that GetSaveInfos counts.
    /// </summary>
    public const string SEPARATOR_HEADER = "@";
    public const string SEPARATOR_A = "\n";
    public const string SEPARATOR_B = "#";
    public const string SEPARATOR_C = ";";
    public const string SEPARATOR_D = "=";
    public const string SEPARATOR_E = "$";

    /// <summary>
    /// One PlaceData per place touched; SavePlaces serializes exactly the entries present here.
    /// </summary>
    private Dictionary<PlaceId, PlaceData> placeSaves;
    private PlaceId currentPlaceId;
    /// <summary>
    /// Portal index inside currentPlaceId where the player reappears on load.
    /// </summary>
    private int currentPortalId;
    /// <summary>
    /// Time.time as last seen by Loop.
    /// </summary>
    private float currentInGameTime;
    /// <summary>
    /// Offset chosen so that currentInGameTime - loadedTime equals the total seconds played in this
    /// slot.
    /// </summary>
    private float loadedTime;
    /// <summary>
    /// Time.time of the last disk write, or of the last LaunchSave call; it feeds
    /// GetLastSaveTimeInMinutes.
    /// </summary>
    private float lastSaveTime;

    private GameSession gameSession;
    /// <summary>
    /// True while a place has been captured in memory but its disk write was postponed until the
    /// next TrySaveJournal.
    /// </summary>
    private bool forcePlaceSave;

    /// <summary>
    /// Starts at ABBAYE place 0, portal 0, with zero play time; the GameSession reads the slot's
    /// files for gameSaveId at once.
    /// </summary>
    public GameSave(int gameSaveId, AbstractSaveManager saveManager, bool isDemo) {
        placeSaves = new Dictionary<PlaceId, PlaceData>();
        currentPlaceId = new PlaceId(LevelType.ABBAYE, 0);
        currentPortalId = 0;
        currentInGameTime = Time.time;
        loadedTime = currentInGameTime;
        lastSaveTime = currentInGameTime;
        forcePlaceSave = false;

        gameSession = new GameSession(gameSaveId, saveManager);
    }

    /// <summary>
    /// Play time only advances while the main menu is hidden. A jump of one second or more since
    /// the last tick is treated as a gap and shifted into loadedTime. Example: at currentInGameTime
    /// 100 with loadedTime 40 (60 s played), the menu closes at Time.time 130, so loadedTime
    /// becomes (40 - 100) + 130 = 70 and play time stays 60. Steps shorter than one second are
    /// counted as played.
    /// </summary>
    public void Loop() {
        GameController gameController = GameController.GetInstance();
        if(!gameController.GetUIController().mainMenu.gameObject.activeSelf) {
            float currentTime = Time.time;
            if(Mathf.Abs(currentTime - currentInGameTime) >= 1) {
                loadedTime = (loadedTime - currentInGameTime) + currentTime;
            }
            currentInGameTime = currentTime;
        }
    }

    /// <summary>
    /// Only restarts the "minutes since last save" clock; nothing is written.
    /// </summary>
    public void LaunchSave() {
        lastSaveTime = Time.time;
    }

    public PlaceData GetPlaceData(Place place) {
        // Maps the scene Place to its PlaceId through the level definition, then uses the lazy
        // lookup.
        return GetPlaceData(GameController.GetInstance().GetPlaceController().levelDefinition.SearchPlaceId(place));
    }
    public PlaceData GetPlaceData(LevelType level, int placeId) {
        return GetPlaceData(new PlaceId(level, placeId));
    }
    /// <summary>
    /// Creates the PlaceData from its definition on first request and stores it. Later calls return
    /// that same instance, so changes made to it are included in the next SavePlaces.
    /// </summary>
    public PlaceData GetPlaceData(PlaceId id) {
        PlaceData placeData;
        if(!placeSaves.TryGetValue(id, out placeData)) {
            placeData = new PlaceData(GameController.GetInstance().GetPlaceController().levelDefinition.GetPlaceDefinition(id));
            placeSaves.Add(id, placeData);
        }
        return placeData;
    }

    /// <summary>
    /// Only updates memory; the new spawn point reaches disk with the next SavePlaces.
    /// </summary>
    public void SetCurrentPortal(PlaceId newCurrentPlaceId, int newCurrentPortalId) {
        currentPlaceId = newCurrentPlaceId;
        currentPortalId = newCurrentPortalId;
    }

    /// <summary>
    /// Returns a new PortalLoader on each call, filled from the current place and portal.
    /// </summary>
    public PortalLoader GetCurrentPortal() {
        PortalLoader loader = new PortalLoader();
        loader.level = currentPlaceId.level;
        loader.placeId = currentPlaceId.id;
        loader.portalId = currentPortalId;
        return loader;
    }

    public void SavePlace(Place place) {
        SavePlace(place, false);
    }

    /// <summary>
    /// Always copies the place state into its PlaceData first. With waitNextJournalSave the disk
    /// write waits for TrySaveJournal; otherwise it is done now and any pending request is cleared.
    /// </summary>
    public void SavePlace(Place place, bool waitNextJournalSave) {
        GetPlaceData(place).SavePlace(place);

        if(waitNextJournalSave) {
            forcePlaceSave = true;
        } else {
            SavePlaces();
            forcePlaceSave = false;
        }
    }

    public void SavePlaces() {
        GameController gameController = GameController.GetInstance();
        StringBuilder save = new StringBuilder();
        // When no GameController exists yet, the demo flag comes directly from the current
        // platform.
        bool isDemo = (gameController == null ? AbstractPlateform.GetCurrentPlateform().IsDemo() : gameController.GetPlateformController().IsDemo());

        save.Append(currentPlaceId.ToString());
        save.Append(SEPARATOR_B);
        save.Append(currentPortalId);
        save.Append(SEPARATOR_B);
        // Seconds played are stored truncated to a whole number, e.g. 125.7 s becomes "125".
        save.Append(((int) (currentInGameTime - loadedTime)).ToString());

        PlaceData placeData;
        foreach(PlaceId placeId in placeSaves.Keys) {
            if(placeSaves.TryGetValue(placeId, out placeData)) {
                save.Append(SEPARATOR_A);
                save.Append(placeId.ToString());
                save.Append(SEPARATOR_B);
                save.Append(placeData.GetSerializedData());
            }
        }
        // The journal is checked and written before the place text reaches disk.
        SaveJournalIfNeed();

        gameSession.SavePlaces(save.ToString(), isDemo);

        lastSaveTime = Time.time;
    }

    /// <summary>
    /// Flushes a deferred place save, then writes the journal if needed. SavePlaces also checks the
    /// journal, so the second check only writes if a save is still needed.
    /// </summary>
    public void TrySaveJournal() {
        if(forcePlaceSave) {
            SavePlaces();

            forcePlaceSave = false;
        }
        SaveJournalIfNeed();
    }

    /// <summary>
    /// Writes the journal only when the language controller reports changes or when either journal
    /// file on disk fails validation. Nothing happens while no GameController exists.
    /// </summary>
    private void SaveJournalIfNeed() {
        GameController gameController = GameController.GetInstance();
        if(gameController != null) {
            LanguageController languageController = gameController.GetLanguageController();
            if(languageController.NeedSave() || gameSession.JounralIsCorrupted()) {
                gameSession.SaveJournal(languageController.GetSerializedData(), gameController.GetPlateformController().IsDemo());
            }
        }
    }

    /// <summary>
    /// Rebuilds state from the place text. If the header has fewer than three fields, nothing is
    /// loaded, not even the place lines. Because entries are added with Dictionary.Add, placeSaves
    /// must not already hold any loaded id, and a repeated id in the text throws.
    /// </summary>
    public void LoadPlacesData(LevelDefinition levelDefinition) {
        string[] places = gameSession.GetPlacesSave().Split(SEPARATOR_A.ToCharArray());
        if(places.Length > 0) {
            string[] currentPlace = places[0].Split(SEPARATOR_B.ToCharArray());
            if(currentPlace.Length >= 3) {
                currentPlaceId = new PlaceId(currentPlace[0]);
                // An unreadable portal falls back to 0, and an unreadable time below falls back to
                // 0 seconds.
                if(!int.TryParse(currentPlace[1], out currentPortalId))
                    currentPortalId = 0;
                if(!float.TryParse(currentPlace[2], out loadedTime))
                    loadedTime = 0;
                // Converts the saved seconds into an offset. Example: saved "125" read at
                // currentInGameTime 10 gives loadedTime -115, so GetGameTime returns 125.
                loadedTime = currentInGameTime - loadedTime;

                for(int i = 1; i < places.Length; i++) {
                    string placeDataStr = places[i];
                    string[] placeData = placeDataStr.Split(SEPARATOR_B.ToCharArray());

                    if(placeData.Length > 0) {
                        PlaceId placeId = new PlaceId(placeData[0]);
                        PlaceDefinition placeDefinition = levelDefinition.GetPlaceDefinition(placeId);
                        // Lines whose place no longer has a definition are dropped and will be
                        // missing from the next save.
                        if(placeDefinition != null) {
                            PlaceData data = new PlaceData(placeDefinition);
                            if(placeData.Length>1) {
                                data.LoadData(placeData[1]);
                            } else {
                                // A line with only an id still creates the place, loaded from an
                                // empty string.
                                data.LoadData("");
                            }
                            placeSaves.Add(placeId, data);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always returns exactly five strings: missing journal lines become "", and lines past the
    /// fifth are ignored.
    /// </summary>
    public string[] LoadJournalData() {
        string[] data = gameSession.GetJournalSave().Split(SEPARATOR_A.ToCharArray());
        string[] journalData = new string[5];
        for(int i = 0; i < journalData.Length; i++) {
            if(i < data.Length) {
                journalData[i] = data[i];
            } else {
                journalData[i] = "";
            }

        }
        return journalData;
    }

    /// <summary>
    /// Returns to the constructor's starting state and erases the main and backup files for both
    /// places and journal.
    /// </summary>
    public void ClearAllData() {
        currentInGameTime = Time.time;
        loadedTime = currentInGameTime;
        lastSaveTime = currentInGameTime;
        currentPlaceId = new PlaceId(LevelType.ABBAYE, 0);
        currentPortalId = 0;
        gameSession.ClearSave();

        placeSaves.Clear();
        if(placeSaves != null)
            placeSaves.Clear();
    }

    public PlaceId GetCurrentPlaceId() {
        return currentPlaceId;
    }

    public int GetCurrentPortalId() {
        return currentPortalId;
    }

    /// <summary>
    /// Fills placeSaves for all six level arrays, giving each interactive a random state in [0,
    /// nbStates), because the int Random.Range excludes its maximum. Null definitions are skipped,
    /// but the array index is still used as the place id. Since Add is used, placeSaves must hold
    /// none of these ids beforehand.
    /// </summary>
    public void GenerateRandom(LevelDefinition levelDefinition) {
        for(int i = 0; i < levelDefinition.abbayePlaces.Length; i++) {
            PlaceDefinition placeDefinition = levelDefinition.abbayePlaces[i];
            if(placeDefinition != null) {
                PlaceData placeData = new PlaceData(placeDefinition);
                for(int j = 0; j < placeDefinition.interactivesNbStates.Length; j++) {
                    placeData.SetState(j, UnityEngine.Random.Range(0, placeDefinition.interactivesNbStates[j]));
                }
                placeSaves.Add(new PlaceId(LevelType.ABBAYE, i), placeData);
            }
        }
        for(int i = 0; i < levelDefinition.fortPlaces.Length; i++) {
            PlaceDefinition placeDefinition = levelDefinition.fortPlaces[i];
            if(placeDefinition != null) {
                PlaceData placeData = new PlaceData(placeDefinition);
                for(int j = 0; j < placeDefinition.interactivesNbStates.Length; j++) {
                    placeData.SetState(j, UnityEngine.Random.Range(0, placeDefinition.interactivesNbStates[j]));
                }
                placeSaves.Add(new PlaceId(LevelType.FORT, i), placeData);
            }
        }
        for(int i = 0; i < levelDefinition.jardinPlaces.Length; i++) {
            PlaceDefinition placeDefinition = levelDefinition.jardinPlaces[i];
            if(placeDefinition != null) {
                PlaceData placeData = new PlaceData(placeDefinition);
                for(int j = 0; j < placeDefinition.interactivesNbStates.Length; j++) {
                    placeData.SetState(j, UnityEngine.Random.Range(0, placeDefinition.interactivesNbStates[j]));
                }
                placeSaves.Add(new PlaceId(LevelType.JARDIN, i), placeData);
            }
        }
        for(int i = 0; i < levelDefinition.fabriquePlaces.Length; i++) {
            PlaceDefinition placeDefinition = levelDefinition.fabriquePlaces[i];
            if(placeDefinition != null) {
                PlaceData placeData = new PlaceData(placeDefinition);
                for(int j = 0; j < placeDefinition.interactivesNbStates.Length; j++) {
                    placeData.SetState(j, UnityEngine.Random.Range(0, placeDefinition.interactivesNbStates[j]));
                }
                placeSaves.Add(new PlaceId(LevelType.FABRIQUE, i), placeData);
            }
        }
        for(int i = 0; i < levelDefinition.exilPlaces.Length; i++) {
            PlaceDefinition placeDefinition = levelDefinition.exilPlaces[i];
            if(placeDefinition != null) {
                PlaceData placeData = new PlaceData(placeDefinition);
                for(int j = 0; j < placeDefinition.interactivesNbStates.Length; j++) {
                    placeData.SetState(j, UnityEngine.Random.Range(0, placeDefinition.interactivesNbStates[j]));
                }
                placeSaves.Add(new PlaceId(LevelType.EXIL, i), placeData);
            }
        }
        for(int i = 0; i < levelDefinition.simulationPlaces.Length; i++) {
            PlaceDefinition placeDefinition = levelDefinition.simulationPlaces[i];
            if(placeDefinition != null) {
                PlaceData placeData = new PlaceData(placeDefinition);
                for(int j = 0; j < placeDefinition.interactivesNbStates.Length; j++) {
                    placeData.SetState(j, UnityEngine.Random.Range(0, placeDefinition.interactivesNbStates[j]));
                }
                placeSaves.Add(new PlaceId(LevelType.SIMULATION, i), placeData);
            }
        }
    }

    public float GetGameTime() {
        return currentInGameTime - loadedTime;
    }

    /// <summary>
    /// The cast happens before the division, so this is integer minutes rounded down: 150.9 s
    /// becomes 150 / 60 = 2.
    /// </summary>
    public int GetLastSaveTimeInMinutes() {
        return (int) (Time.time - lastSaveTime) / 60;
    }
    /// <summary>
    /// Fills the menu labels for this slot; saveTime and saveRunes may be null to skip them. A slot
    /// with both files empty only shows the translated "empty" text.
    /// </summary>
    public void GetSaveInfos(Text saveName, Text saveTime, Text saveRunes) {
        GameController gameController = GameController.GetInstance();
        SelectSaveMainMenu selectSaveMenu = gameController.GetUIController().mainMenu.selectSaveMenu;
        if(IsEmptySave()) {
            saveName.text = selectSaveMenu.saveEmptyI18n.GetTranslation(GameController.GetInstance().GetPlateformController().GetOptions().i18n).ToUpper();
            if(saveTime != null) {
                saveTime.text = "";
            }
            if(saveRunes != null) {
                saveRunes.text = "";
            }
        } else {
            I18nType i18nType = gameController.GetPlateformController().GetOptions().i18n;
            int levelI18nIndex;
            // Chooses which levelsI18n entry names the current location. ABBAYE places 0 to 5 give
            // 0 and the rest give 1. FORT places 3 to 8 give 2 and the rest give 3. FABRIQUE
            // places below 16, except 3 and 6, give 5 and the rest give 6. Any level not listed
            // gives 8.
            switch(currentPlaceId.level) {
                case LevelType.ABBAYE:
                    if(currentPlaceId.id < 6)
                        levelI18nIndex = 0;
                    else
                        levelI18nIndex = 1;
                    break;
                case LevelType.FORT:
                    if(currentPlaceId.id > 2 && currentPlaceId.id < 9)
                        levelI18nIndex = 2;
                    else
                        levelI18nIndex = 3;
                    break;
                case LevelType.JARDIN:
                    levelI18nIndex = 4;
                    break;
                case LevelType.FABRIQUE:
                    if(currentPlaceId.id < 16 && currentPlaceId.id != 3 && currentPlaceId.id != 6)
                        levelI18nIndex = 5;
                    else
                        levelI18nIndex = 6;
                    break;
                case LevelType.EXIL:
                    levelI18nIndex = 7;
                    break;
                default:
                    levelI18nIndex = 8;
                    break;
            }
            // $1 is the location name; $2 and $3 are the date and time of the last place-file
            // save.
            saveName.text = selectSaveMenu.saveNameI18n.GetTranslation(i18nType)
                .Replace("$1", selectSaveMenu.levelsI18n[levelI18nIndex].GetTranslation(i18nType))
                .Replace("$2", gameSession.GetLastSaveDate())
                .Replace("$3", gameSession.GetLastSaveTime())
                .ToUpper();
            if(saveTime != null) {
                // Example: 7384 s played gives 123 minutes, shown as 2 hours and 3 minutes.
                int minutes = (int) (GetGameTime() / 60);
                int hours = minutes / 60;
                minutes = minutes % 60;
                saveTime.text = selectSaveMenu.saveTimeI18n.GetTranslation(i18nType)
                .Replace("$1", hours.ToString())
                .Replace("$2", minutes.ToString())
                .ToUpper();
            }
            if(saveRunes != null) {
                // Counts runes across all journal lines. In each line's first '#' field, every ';'
                // entry starts with a state number before any '$'. Entries equal to VALIDATED are
                // counted, and non-numeric entries are skipped.
                string[] journal = LoadJournalData();
                int nbPickUp = 0;
                foreach(string languageData in journal) {
                    string[] elements = languageData.Split(SEPARATOR_B.ToCharArray());
                    if(elements.Length > 0) {
                        string[] runesData = elements[0].Split(GameSave.SEPARATOR_C.ToCharArray());
                        foreach(string data in runesData) {
                            int state;
                            string[] dataSplit = data.Split(GameSave.SEPARATOR_E.ToCharArray());
                            if(int.TryParse(dataSplit[0], out state) && state == (int)RuneStateData.VALIDATED) {
                                nbPickUp++;
                            }
                        }
                    }
                }
                saveRunes.text = selectSaveMenu.saveRuneI18n.GetTranslation(i18nType)
                    .Replace("$1", nbPickUp.ToString()).Replace("$2", LanguageController.NB_RUNES.ToString())
                    .ToUpper();
            }
        }
    }

    /// <summary>
    /// A slot counts as empty only when both its journal and its place file are empty.
    /// </summary>
    public bool IsEmptySave() {
        return gameSession == null || (gameSession.IsEmptyJournalSave() && gameSession.IsEmptyPlaceSave());
    }

    public bool IsCorrupted() {
        return gameSession == null || !gameSession.IsValidSave();
    }
    /// <summary>
    /// The slot must be flagged as loadable on demo in both files, and the current place must be in
    /// ABBAYE with id 11 or below, 16, or 29.
    /// </summary>
    public bool CanBeLoadOnDemo() {
        return (gameSession == null || gameSession.CanBeLoadOnDemo()) && currentPlaceId.level == LevelType.ABBAYE && (currentPlaceId.id <= 11 || currentPlaceId.id == 16 || currentPlaceId.id == 29);
    }
}
