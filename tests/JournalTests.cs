/*
 * Drives a booted game through its journal with xUnit. Helpers make the player's humanoid speak
 * rune lines, force page revelators, move and press the Rewired mouse, click UI elements at their
 * screen points and count recorded sound events. Each test starts from Boot.NewGame, feeds inputs
 * followed by Boot.Run steps, and then asserts rune states, journal pages and tabs, pause, sounds
 * and saved data. Posted reads the AkSoundEngine call log, and OnScreen reads the camera through
 * the static GameController instance.
 */
using System;
using Rewired;
using UnityEngine;
using Xunit;

public class JournalTests
{
    // A humanoid says the lines: the bubbles appear at the speech event of its talk clip.
    private static void Speak(GameController game, params SpeechLine[] lines)
    {
        // The speech UI is taken for the player's humanoid and started before StartTalk, so the
        // talk has a speech UI to show its bubbles on; the Boot.Run step after it comes before the
        // caller's assertions.
        HumanoidMove talker = game.GetPlayerController().GetHumanoid();
        SpeechUI speechUI = game.GetUIController().GetAvailableSpeechUI(talker);
        // Sound events are an empty array, not null.
        speechUI.StartSpeech(new Speech { speechLines = lines, soundEvents = new string[0] }, null, talker.GetAnimator(), false);
        talker.StartTalk(HumanoidTalkType.RANDOM, true, speechUI);
        Boot.Run("frames 30");
    }

    private static SpeechLine Line(LanguageType language, params int[] runes)
    {
        // Each line gets its own new I18nEntry; the runes are rune ids of the given language, kept
        // in the order passed.
        return new SpeechLine { language = language, runes = runes, i18n = new I18nEntry() };
    }

    // Page revelators of the place whose conditions came true: the player reads the pages in the journal.
    private static void Reveal(LanguageType language, bool autoValidate, params int[] pageIds)
    {
        foreach (int pageId in pageIds)
        {
            // One bare PageRevelator is built per page id and forced revealed, so no place
            // condition has to come true; autoValidate goes unchanged to each of them.
            PageRevelator revelator = Builder.Bare<PageRevelator>("PageRevelator");
            revelator.language = language;
            revelator.pageId = pageId;
            revelator.autoValidate = autoValidate;
            revelator.ForceRevelated();
        }
        // A single wait follows all the revelators, not one per page.
        Boot.Run("frames 200");
    }

    private static Vector2 OnScreen(Component ui)
    {
        // A JournalSlotUI's position is projected through the game camera to screen pixels, while
        // any other component's position is used as a screen point as it is; the cast to Vector2
        // drops the depth.
        return ui is JournalSlotUI ? (Vector2)GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(ui.transform.position) : (Vector2)ui.transform.position;
    }

    // The mouse presses on one point and is released on another.
    private static void Drag(Vector2 from, Vector2 to)
    {
        // Move, press on Action, move, release, each followed by a wait so that each step lands in
        // its own frames; a press and release on the same point, as in
        // AWordIsAnnotatedByAClickOnIt, opens the annotation instead of moving the word.
        Mouse mouse = ReInput.players.GetPlayer(0).controllers.Mouse;
        mouse.StandInMove(from);
        Boot.Run("frames 2");
        mouse.StandInPress("Action");
        Boot.Run("frames 2");
        mouse.StandInMove(to);
        Boot.Run("frames 2");
        mouse.StandInRelease("Action");
        // The longer last wait comes before the caller's assertions.
        Boot.Run("frames 60");
    }

    private static void Click(Component ui)
    {
        // The point comes from OnScreen, so slots are clicked where the camera shows them.
        Vector2 point = OnScreen(ui);
        Boot.Run("click " + point.x + " " + point.y);
    }

    private static int Posted(string sound)
    {
        // Counts are running totals over every PostEvent call recorded so far with that exact
        // name, so tests assert totals rather than one call each.
        return AkSoundEngine.calls.FindAll(call => call.kind == "PostEvent" && call.name == sound).Count;
    }

    private static JournalSlotUI Slot(Journal journal, int pageId, int runeId)
    {
        // Only the devots language UI is searched, whatever the slot's language.
        return journal.devotLanguage.GetPage(pageId).SearchSlot(runeId, false);
    }

    [Fact]
    public void RunesSeenInSpeechAreAddedAndTheJournalOpensOnThemAndCloses()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        LanguageData devots = game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS);
        JournalOpenUI journalOpenUI = game.GetUIController().journalOpenUI;
        Assert.False(journalOpenUI.gameObject.activeSelf);
        // Pressing Journal while no rune is known leaves it closed.
        Boot.Run("press Journal");
        Assert.True(journal.IsClosed());

        // Runes 2 and 0 of the first line become NEW, while rune 3 of the second line stays
        // UNKNOWN until that line is shown in the reminder; one new-rune alert is posted for both
        // runes.
        Speak(game, Line(LanguageType.DEVOTS, 2, 0), Line(LanguageType.DEVOTS, 3));
        Assert.Equal(RuneStateData.NEW, devots.GetRuneData(2).GetState());
        Assert.Equal(RuneStateData.NEW, devots.GetRuneData(0).GetState());
        Assert.Equal(RuneStateData.UNKNOWN, devots.GetRuneData(3).GetState());
        Assert.True(journalOpenUI.gameObject.activeSelf);
        Assert.Equal(1, Posted("Play_rune_new_alert"));
        Assert.True(devots.NeedSave());

        // The journal opens with the speech as reminder; the new words pop in the order they were seen.
        Boot.Run("press Journal; frames 60");
        Assert.True(journal.IsOpened());
        Assert.True(game.GetPauseController().InPause());
        // Runes 2 and 0, seen first, lead the keys in the order seen, and 1 and 3 follow.
        Assert.Equal(new[] { 2, 0, 1, 3 }, Array.ConvertAll(journal.devotLanguage.keys, key => key.runeId));
        Assert.Equal(RuneStateData.ACTIVE, devots.GetRuneData(2).GetState());
        Assert.Equal(RuneStateData.ACTIVE, devots.GetRuneData(0).GetState());
        // Two pops, one for each rune that turned from NEW to ACTIVE.
        Assert.Equal(2, Posted("Play_journal_rune_pop"));
        Assert.True(journal.inscription.gameObject.activeSelf);
        // The reminder shows the first line's runes, and with no earlier line its previous button
        // is hidden.
        Assert.Equal(new[] { 2, 0 }, journal.GetBulleTrad().GetRunes());
        Assert.False(journal.prevRappel.IsDisplayed());

        // The next line of the reminder: its runes are seen too.
        Click(journal.nextRappel);
        // Showing the second line makes rune 3 NEW, and on this last line the next button is
        // hidden.
        Assert.Equal(new[] { 3 }, journal.GetBulleTrad().GetRunes());
        Assert.Equal(RuneStateData.NEW, devots.GetRuneData(3).GetState());
        Assert.False(journal.nextRappel.IsDisplayed());

        // Closing ends the pause, deactivates the journal and posts its close sound once.
        Boot.Run("press Journal; frames 60");
        Assert.True(journal.IsClosed());
        Assert.False(game.GetPauseController().InPause());
        Assert.False(journal.gameObject.activeSelf);
        Assert.Equal(1, Posted("Play_journal_close"));
    }

    [Fact]
    public void TheJournalBrowsesItsPagesAndLanguageTabs()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        // One guerriers rune gives the second tab a word; revealing devots pages 0 then 1 opens
        // the journal on page 1, the last one, so no next page button is shown.
        Speak(game, Line(LanguageType.GUERRIERS, 1));
        Reveal(LanguageType.DEVOTS, false, 0, 1);
        Assert.True(journal.IsOpened());
        Assert.Equal(new[] { 0, 1 }, game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).GetAvailablePages());
        JournalLanguageUI devots = journal.devotLanguage;
        Assert.Equal(LanguageType.DEVOTS, journal.GetLanguage());
        Assert.Equal(1, devots.GetCurrentPageId());
        Assert.True(devots.pages[1].leftPage.gameObject.activeSelf);
        Assert.False(devots.pages[0].leftPage.gameObject.activeSelf);
        Assert.False(journal.nextPage.gameObject.activeSelf);

        // Back on page 0, the first page, the previous button is hidden and the slot for rune 1 is
        // active.
        Click(journal.prevPage);
        Assert.Equal(0, devots.GetCurrentPageId());
        Assert.True(devots.pages[0].rightPage.gameObject.activeSelf);
        Assert.False(devots.pages[1].rightPage.gameObject.activeSelf);
        Assert.True(Slot(journal, 0, 1).isActiveAndEnabled);
        Assert.False(journal.prevPage.gameObject.activeSelf);
        Click(journal.nextPage);
        Assert.Equal(1, devots.GetCurrentPageId());

        // The guerriers' tab: its words are shown in place of the devots' ones, and the new one pops.
        Boot.Run("press NextOnglet; frames 60");
        Assert.Equal(LanguageType.GUERRIERS, journal.GetLanguage());
        Assert.True(journal.guerrierLanguage.gameObject.activeSelf);
        Assert.False(devots.gameObject.activeSelf);
        Assert.Equal(RuneStateData.ACTIVE, game.GetLanguageController().GetLanguageData(LanguageType.GUERRIERS).GetRuneData(1).GetState());
        // A second NextOnglet stays on guerriers.
        Boot.Run("press NextOnglet; frames 60");
        Assert.Equal(LanguageType.GUERRIERS, journal.GetLanguage());
        Boot.Run("press PrevOnglet; frames 60");
        Assert.Equal(LanguageType.DEVOTS, journal.GetLanguage());
        // Back on devots, page 1 is still the one shown.
        Assert.True(devots.pages[1].leftPage.gameObject.activeSelf);

        // A page of one half
        JournalLanguageUI.JournalPage half = new JournalLanguageUI.JournalPage { leftPage = devots.pages[0].leftPage };
        // A page given only a left half still initialises, and yields exactly one slot.
        half.Init(journal);
        Assert.Single(half.GetPageSlots());
    }

    [Fact]
    public void AFullPageIsCheckedAsAWhole()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        LanguageData devots = game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS);
        // Four devots runes are seen, and page 0 is revealed without autoValidate, so its slots
        // start empty.
        Speak(game, Line(LanguageType.DEVOTS, 0, 1, 2, 3));
        Reveal(LanguageType.DEVOTS, false, 0);
        Assert.True(journal.IsOpened());
        JournalKeyUI[] keys = journal.devotLanguage.keys;
        JournalSlotUI slot0 = Slot(journal, 0, 0);
        JournalSlotUI slot1 = Slot(journal, 0, 1);

        // A word on a glyph's slot: the page is not full, nothing is checked.
        Drag(OnScreen(keys[0]), OnScreen(slot0));
        // The slot holds the very RuneData object of rune 0, not a copy.
        Assert.Same(devots.GetRuneData(0), slot0.GetRuneData());
        Assert.Equal(RuneStateData.ASSIGNATED, devots.GetRuneData(0).GetState());
        Assert.Equal(1, Posted("Play_runes_slot"));
        Assert.Equal(0, Posted("Play_runes_incorrect"));

        // Full with one wrong word: every slot says so, nothing is validated.
        Drag(OnScreen(keys[2]), OnScreen(slot1));
        Assert.True(Posted("Play_runes_incorrect") > 0);
        foreach (JournalSlotUI slot in new[] { slot0, slot1 })
        {
            // Each slot's Animator is enabled and has Wrong set.
            Assert.True(slot.GetComponent<Animator>().isActiveAndEnabled && slot.GetComponent<Animator>().GetBool("Wrong"));
        }
        Assert.False(slot0.IsValid());
        Assert.Equal(RuneStateData.ASSIGNATED, devots.GetRuneData(0).GetState());

        // The wrong word taken out of its slot, the right one put in: the page is valid and saved.
        Drag(OnScreen(slot1), new Vector2(960f, 900f));
        Assert.True(slot1.IsEmpty());
        Assert.Equal(RuneStateData.ACTIVE, devots.GetRuneData(2).GetState());
        Assert.Equal(1, Posted("Play_journal_runes_unslot"));
        Drag(OnScreen(keys[1]), OnScreen(slot1));
        // With rune 1 in slot1, both slots are valid and runes 0 and 1 become VALIDATED, while
        // rune 2 stays ACTIVE; two valid sounds are counted.
        Assert.True(slot0.IsValid() && slot1.IsValid());
        Assert.Equal(RuneStateData.VALIDATED, devots.GetRuneData(0).GetState());
        Assert.Equal(RuneStateData.VALIDATED, devots.GetRuneData(1).GetState());
        Assert.Equal(RuneStateData.ACTIVE, devots.GetRuneData(2).GetState());
        Assert.Equal(2, Posted("Play_runes_valid"));
        // The validation animation is over by now and the key halo is hidden.
        Assert.False(journal.WaitValidAnimation());
        Assert.False(journal.keyValidHalo.gameObject.activeSelf);
        // Only the start of the first saved journal entry is checked.
        Assert.StartsWith("4$;4$;2$;2$#0;1;-1;-1#0#", game.GetPlaceController().GetGameSave().LoadJournalData()[0]);
        Assert.True(game.GetPlateformController().IsUnlockAchievement(AchievementType.PROGRESS_FIRST_PAGE));

        // A validated word can no longer be taken.
        Drag(OnScreen(keys[0]), OnScreen(slot1));
        Assert.Same(devots.GetRuneData(1), slot1.GetRuneData());

        // A slot for another language's word is checked with that language's word
        slot1.language = LanguageType.GUERRIERS;
        Assert.False(devots.IsValidPage(0));
    }

    [Fact]
    public void AWordIsAnnotatedByAClickOnIt()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        JournalAnnotationUI annotationUI = game.GetUIController().annotationUI;
        RuneData rune = game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS).GetRuneData(1);
        Speak(game, Line(LanguageType.DEVOTS, 1));
        Boot.Run("press Journal; frames 60");
        JournalKeyUI key = journal.devotLanguage.keys[0];

        // A press and release on the same key opens the annotation.
        Drag(OnScreen(key), OnScreen(key));
        Assert.True(annotationUI.IsOpen());
        annotationUI.inputField.text = "  dieu;\n #1 ";
        // Escape drops the typed text, leaves the annotation empty and keeps the journal open.
        Boot.Run("press Escape");
        Assert.False(annotationUI.IsOpen());
        Assert.Equal("", rune.GetAnnotation(false));
        Assert.True(journal.IsOpened());

        Drag(OnScreen(key), OnScreen(key));
        annotationUI.inputField.text = "  dieu;\n #1 ";
        // Valid stores "  dieu;\n #1 " as "dieu; #1": the outer spaces are gone and the newline
        // with the space after it becomes one space; passing true gives the upper-case form.
        Boot.Run("press Valid");
        Assert.False(annotationUI.IsOpen());
        Assert.Equal("dieu; #1", rune.GetAnnotation(false));
        Assert.Equal("DIEU; #1", rune.GetAnnotation(true));
        Assert.True(journal.feedBack.gameObject.activeSelf);
        // The feedback is shown at the annotated key's position.
        Assert.Equal(key.transform.position, journal.feedBack.transform.position);
        // Only the start of the saved entry is checked, with the annotation written in its saved
        // form.
        Assert.StartsWith("0$;2$dieu¼ ¾1;", game.GetPlaceController().GetGameSave().LoadJournalData()[0]);
    }

    [Fact]
    public void ALanguageTranslatedIsAnnounced()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        LanguageData devots = game.GetLanguageController().GetLanguageData(LanguageType.DEVOTS);
        LanguageValidationUI popup = game.GetUIController().languageValidationUI;
        // A guerriers rune is seen, so that language can be told apart in the popup.
        Speak(game, Line(LanguageType.GUERRIERS, 0));

        // Pages found already filled in: each is checked when the journal opens on it.
        Reveal(LanguageType.DEVOTS, true, 0, 1);
        Assert.True(journal.IsOpened());
        // Page 1, opened first, is validated at once and is not a link page, while page 0 still
        // waits with rune 0 ASSIGNATED and the language not translated.
        Assert.True(Slot(journal, 1, 2).IsValid());
        Assert.False(journal.devotLanguage.IsOnLinkPage());
        Assert.Equal(RuneStateData.ASSIGNATED, devots.GetRuneData(0).GetState());
        Assert.False(devots.IsTranslated());
        // Once page 0 has been shown, closing and reopening the journal marks devots translated,
        // gives its tab the validated sprite and opens the popup with only the devots text.
        Click(journal.prevPage);
        Boot.Run("press Journal; frames 60; press Journal; frames 120");
        Assert.True(devots.IsTranslated());
        Assert.Same(journal.devotLanguage.ongletValidatedSprite, journal.devotLanguage.ongletActive.ongletImg.sprite);
        Assert.True(popup.IsOpen());
        Assert.True(popup.i18nTexts[(int)LanguageType.DEVOTS].gameObject.activeSelf);
        Assert.False(popup.i18nTexts[(int)LanguageType.GUERRIERS].gameObject.activeSelf);

        // Escape closes the popup, and the journal is closed too.
        Boot.Run("press Escape; frames 60");
        Assert.False(popup.IsOpen());
        Assert.True(journal.IsClosed());
    }

    [Fact]
    public void TheJournalIsSavedAndLoadedBackFromTheSaveSlot()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        LanguageController languages = game.GetLanguageController();
        Speak(game, Line(LanguageType.DEVOTS, 3));
        // Page 0 is revealed with autoValidate and page 1 without, then rune 3 is dropped into
        // page 1's slot 2 and annotated with = $ @ in the text.
        Reveal(LanguageType.DEVOTS, true, 0);
        Boot.Run("press Journal; frames 60");
        Reveal(LanguageType.DEVOTS, false, 1);
        Drag(OnScreen(journal.devotLanguage.SearchKey(3)), OnScreen(Slot(journal, 1, 2)));
        Drag(OnScreen(journal.devotLanguage.SearchKey(3)), OnScreen(journal.devotLanguage.SearchKey(3)));
        game.GetUIController().annotationUI.inputField.text = "a=b$c@d";
        Boot.Run("press Valid; press Journal; frames 60");
        string saved = languages.GetSerializedData();
        // The whole serialized string is compared: five lines, where only the first differs from
        // the other four, and the annotation is written in another form in it.
        Assert.Equal("4$;4$;0$;3$a±b¶c§d#0;1;-1;2#0;1#3;0;1\n0$;0$;0$;0$#-1;-1;-1;-1##\n0$;0$;0$;0$#-1;-1;-1;-1##\n0$;0$;0$;0$#-1;-1;-1;-1##\n0$;0$;0$;0$#-1;-1;-1;-1##", saved);

        // The game starts again and continues the save of the first slot.
        GameHost.Start();
        Boot.Run("frames 10; accept; frames 60; click 960 540; click 960 640; click 960 760; click 960 640; frames 120");
        game = GameController.GetInstance();
        journal = game.GetJournal();
        languages = game.GetLanguageController();
        // Being off the title screen shows that a save was loaded.
        Assert.False(game.GetPlaceController().IsOnTitleScreen());
        LanguageData devots = languages.GetLanguageData(LanguageType.DEVOTS);
        Assert.Equal(RuneStateData.VALIDATED, devots.GetRuneData(1).GetState());
        Assert.True(Slot(journal, 0, 1).IsValid());
        Assert.Same(devots.GetRuneData(3), Slot(journal, 1, 2).GetRuneData());
        // The annotation reads back exactly as typed, special characters included.
        Assert.Equal("a=b$c@d", devots.GetRuneData(3).GetAnnotation(false));
        Assert.True(game.GetUIController().journalOpenUI.gameObject.activeSelf);
        // Flagging a save makes the data serialize again, and it must equal what was saved before
        // the restart.
        devots.FlagNeedSave();
        Assert.Equal(saved, languages.GetSerializedData());

        Boot.Run("press Journal; frames 60");
        // The journal opens on page 1, where rune 3 was placed, and rune 3 leads the keys.
        Assert.Equal(1, journal.devotLanguage.GetCurrentPageId());
        Assert.Equal(new[] { 3, 0, 1, 2 }, Array.ConvertAll(journal.devotLanguage.keys, key => key.runeId));
    }

    // The pad goes through the keys with the stick: only the key selected is rolled over, and it is the one annotated.
    [Fact]
    public void ThePadRollsOverOneKeyAtATimeAndAnnotatesIt()
    {
        GameController game = Boot.NewGame();
        Journal journal = game.GetJournal();
        Speak(game, Line(LanguageType.DEVOTS, 0, 1, 2, 3));
        Boot.Run("press Journal; frames 60");
        JournalKeyUI[] keys = journal.devotLanguage.keys;
        // Connecting a pad moves selection onto the keys.
        Joystick pad = ReInput.StandInConnectJoystick("Xbox Controller");
        // The pad is taken and selects the first key, then down, right and up
        foreach ((string axis, float push) in new[] { ("MoveVertical", -1f), ("MoveVertical", -1f), ("MoveVertical", -1f), ("MoveHorizontal", 1f), ("MoveVertical", 1f) })
        {
            // Each push is held for 2 frames and released for 10, so each one counts as a single
            // step.
            pad.StandInSetAxis(axis, push);
            Boot.Run("frames 2");
            pad.StandInSetAxis(axis, 0f);
            Boot.Run("frames 10");
        }
        // Only keys[2] is rolled over, and it is also the inputs controller's over UI.
        Assert.Equal(new[] { false, false, true, false }, Array.ConvertAll(keys, key => key.IsOver()));
        Assert.Same(keys[2], game.GetInputsController().GetOverUI());

        // The Annotation button opens the annotation for the selected key; the text is set and
        // Valid stores it on keys[2]'s rune.
        pad.StandInPress("Annotation");
        Boot.Run("frames 2");
        game.GetUIController().annotationUI.inputField.text = "dieu";
        pad.StandInPress("Valid");
        Boot.Run("frames 2");
        Assert.Equal("dieu", keys[2].GetRuneData().GetAnnotation(false));
    }
}
