/*
 * Plays a game, saves it, then boots again on the same save folder and checks what the save menu,
 * the continued game and the files show. Restart installs content that rewrites the English labels
 * of the save slots with placeholder patterns, so the texts can be matched exactly, and it clears
 * that content in finally. SaveFile points at one file in the account's folder. Damage appends a
 * character to one file, and the damaged-file test expects the loads to fall back to the backups.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    // The folder of the account's saves, where the platform's save manager writes.
    private static string SaveFile(string name)
    {
        // For example, SaveFile("journal_0") is journal_0.cos in the folder named after the
        // platform account, under persistentDataPath.
        return Path.Combine(Application.persistentDataPath, AbstractPlateform.GetCurrentPlateform().GetAccountName(), name + ".cos");
    }

    private static RuneData Rune(GameController game, int rune = 1)
    {
        return game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).GetRuneData(rune);
    }

    // A new start on the same data, with the labels of the save slots.
    private static GameController Restart(string commands)
    {
        GameHost.PlaceContent = place =>
        {
            MainMenu menu = AssetBundleController.GetInstance().GetGameControllerTemplate().uiController.mainMenu;
            SelectSaveMainMenu slots = menu.selectSaveMenu;
            // The labels are read back uppercased: "$1h$2m" shows as "0H0M" and "empty" as
            // "EMPTY".
            slots.saveNameI18n.englishTranslation = "$1 - $2 $3";
            slots.saveTimeI18n.englishTranslation = "$1h$2m";
            slots.saveRuneI18n.englishTranslation = "$1/$2";
            slots.saveEmptyI18n.englishTranslation = "empty";
            slots.levelsI18n[0].englishTranslation = "Abbaye";
        };
        try
        {
            GameHost.Start();
            Boot.Run(commands);
            return GameController.GetInstance();
        }
        finally
        {
            GameHost.PlaceContent = null;
        }
    }

    private static void Damage(string name)
    {
        File.AppendAllText(SaveFile(name), "x");
    }

    /// <summary>
    /// Validates rune 1, adds and annotates rune 2, plays 600 frames and saves the place, then
    /// restarts on the save menu to read slot 1.
    /// </summary>
    [Fact]
    public void SavedSlotShowsItsInfosAndContinuesWithItsJournal()
    {
        GameController game = Boot.NewGame();
        Rune(game).SetState(RuneStateData.VALIDATED);
        game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).AddRuneIfUnknown(2);
        Rune(game, 2).SetAnnotation("eau@tour=3");
        GameHost.Frames(600);
        float played = game.GetPlaceController().GetGameSave().GetGameTime();
        game.GetPlaceController().GetGameSave().SavePlace(game.GetPlaceController().GetCurrentPlace());

        MainMenu menu = Restart("accept; frames 60; click 960 540; click 960 640").GetUIController().mainMenu;
        SelectSaveMainMenu slots = menu.selectSaveMenu;
        Assert.StartsWith("ABBAYE - ", slots.save1Name.text);
        // "ABBAYE - " is nine characters long, so Substring(9) leaves the date, which is parsed
        // with the current culture and expected within two minutes of now.
        DateTime saved = DateTime.ParseExact(slots.save1Name.text.Substring(9), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);
        Assert.True(Math.Abs((DateTime.Now - saved).TotalMinutes) < 2);
        Assert.Equal("0H0M", slots.save1Time.text);
        Assert.Equal("1/186", slots.save1Runes.text);
        Assert.Equal("EMPTY", slots.save2Name.text);

        Boot.Run("click 960 760");
        Assert.True(menu.playMenu.continueButton.gameObject.activeSelf);
        Boot.Run("click 960 640; frames 120");
        game = GameController.GetInstance();
        Assert.False(game.GetPlaceController().IsOnTitleScreen());
        // Rune 2 was only added and annotated, so it comes back as NEW with its annotation. The
        // game time is compared with played truncated to an int.
        Assert.Equal(RuneStateData.NEW, Rune(game, 2).GetState());
        Assert.Equal("eau@tour=3", Rune(game, 2).GetAnnotation(false));
        Assert.True(game.GetPlaceController().GetGameSave().GetGameTime() >= (int)played);
    }

    // Saved in the cloister: the first place, loaded beside it but not resumed, answers with the slot's states.
    [Fact]
    public void ContinuedSlotOwnsTheItemPickedInAnotherPlace()
    {
        Boot.NewGame();
        // The first run ends in the second scene. GameHost.Start then boots again on the same
        // folder, and the scripted clicks continue the saved game.
        Boot.Run("click 745 685; frames 240; click 960 815; frames 300");
        GameHost.Start();
        Boot.Run("accept; frames 60; click 960 540; click 960 640; click 960 760; click 960 640; frames 120");
        GameController game = GameController.GetInstance();
        Assert.Equal(Places.SECOND_SCENE_NAME, game.GetPlaceController().GetCurrentPlace().gameObject.scene.name);
        Assert.True(game.GetUIController().inventoryUI.GetItem(ItemType.CELLAR_KEY).IsOwned());
    }

    [Fact]
    public void NewGameOnAUsedSlotStartsFromNothing()
    {
        GameController game = Boot.NewGame();
        Rune(game).SetState(RuneStateData.VALIDATED);
        game.GetPlaceController().GetGameSave().SetCurrentPortal(new PlaceId(LevelType.ABBAYE, 0), 1);
        game.GetPlaceController().GetGameSave().SavePlace(game.GetPlaceController().GetCurrentPlace());
        Assert.True(File.Exists(SaveFile("journal_0")));

        // A new game on the used slot removes its journal and its places backup, and resets the
        // portal, the runes and the save to empty.
        game = Restart(Boot.NEW_GAME);
        Assert.Equal(0, game.GetPlaceController().GetGameSave().GetCurrentPortalId());
        Assert.NotNull(game.GetPlayerController());
        Assert.NotEqual(RuneStateData.VALIDATED, Rune(game).GetState());
        Assert.True(game.GetPlaceController().GetGameSave().IsEmptySave());
        Assert.False(File.Exists(SaveFile("journal_0")));
        Assert.False(File.Exists(SaveFile("places_0_backup")));
    }

    [Fact]
    public void DamagedFilesFallBackToTheirBackups()
    {
        GameController game = Boot.NewGame();
        PlaceController places = game.GetPlaceController();
        AbstractSaveManager saveManager = game.GetPlateformController().GetSaveManager();
        // Builds a new GameSave for the slot on each call, so each check starts from what
        // LoadPlacesData reads from the files at that moment.
        Func<int, GameSave> load = slot =>
        {
            GameSave gameSave = new GameSave(slot, saveManager, false);
            gameSave.LoadPlacesData(places.levelDefinition);
            return gameSave;
        };
        Rune(game).SetState(RuneStateData.VALIDATED);
        places.GetGameSave().SetCurrentPortal(new PlaceId(LevelType.ABBAYE, 0), 2);
        places.GetGameSave().SavePlaces();
        string[] journal = load(0).LoadJournalData();
        Assert.Contains(journal, line => line != "");

        // With both main files damaged, the load is not corrupted and gives back portal 2 and the
        // same journal lines.
        Damage("places_0");
        Damage("journal_0");
        GameSave recovered = load(0);
        Assert.False(recovered.IsCorrupted());
        Assert.Equal(2, recovered.GetCurrentPortalId());
        Assert.Equal(journal, recovered.LoadJournalData());

        // The damaged journal is written again at the next save, though nothing changed in it
        Assert.False(game.GetLanguageController().NeedSave());
        recovered.SavePlaces();
        Damage("journal_0_backup");
        Assert.Equal(journal, load(0).LoadJournalData());

        // Once the journal, the places file and its backup are all damaged, the load reports
        // corruption and an empty save.
        Damage("journal_0");
        Damage("places_0_backup");
        Damage("places_0");
        GameSave lost = load(0);
        Assert.True(lost.IsCorrupted());
        Assert.True(lost.IsEmptySave());

        // Slot 2 was never saved; after ClearAllData it is empty but not corrupted.
        GameSave never = load(2);
        never.ClearAllData();
        Assert.False(never.IsCorrupted());
        Assert.True(never.IsEmptySave());

        // A journal that could not be written waits for the next save
        File.Delete(SaveFile("journal_0"));
        // A directory with the journal's file name blocks the write, so the language controller
        // still needs a save afterwards.
        Directory.CreateDirectory(SaveFile("journal_0"));
        Rune(game).SetState(RuneStateData.NEW);
        places.GetGameSave().SavePlaces();
        Assert.True(game.GetLanguageController().NeedSave());
    }
}
