/*
 * Builds the game's prefabs in code, each from the game's own components, and returns each
 * prefab's root GameObject. GameController, Journal, Inventory, Terminal, Player and Skin each
 * make named children through Builder and fill them through the private helpers. Sprites sizes
 * picture arrays, Layout and Button place UI elements at a point with a size, and Settle and Body
 * give humanoids their speeds and collider. Arrays are sized to what the scripts index, often by
 * an enum's length, and inventory and journal entries follow enum order.
 */
using System;
using UnityEngine;

// Unity's part: the game's prefabs as its designers saved them, built from the game's own classes. The art is
// blank (empty sprites, meshes and clips); what the scripts read is there: one picture per controller kind where
// the code indexes them so, the pools' first elements, the journal's keys and pages for the host's four runes a
// language, the humanoids' bodies and settings, and a place on the 1920x1080 screen for what a pointer must reach.
public static class Prefabs
{
    public static GameObject GameController()
    {
        GameController gameController = Builder.Make<GameController>("GameController");
        // One cursor sprite per InteractiveCursorType value, so indexing by any cursor type's
        // position in the enum stays in range.
        gameController.cursors.cursorSprites = Sprites(Enum.GetValues(typeof(InteractiveCursorType)).Length);
        UIController ui = gameController.uiController;
        // The unzoom UI is handed the very zoomEffect object of the zoom UI, so both drive one
        // effect; only the zoom side is then flagged zoom.
        ui.cutoffUI.unzoomUI.zoomEffect = ui.cutoffUI.zoomUI.zoomEffect;
        ui.cutoffUI.zoomUI.zoom = true;
        ui.detectionUITemplate.jaugeImgs = Sprites(4);
        ui.speechUITemplate.bulles = new[] { Builder.Make<BulleUI>("Bulle", ui.speechUITemplate.transform) };
        ui.speechUITemplate.tipsSprites = Sprites();
        ui.languageValidationUI.pictos = Sprites(5);
        // The int array only gives the count: each of its six elements yields a fresh I18nText
        // child under the language validation UI.
        ui.languageValidationUI.i18nTexts = Array.ConvertAll(new int[6], i => Builder.Make<I18nText>("Text", ui.languageValidationUI.transform));
        // Puts the close-zoom control 100 pixels in from the right and the top of a 1920x1080
        // screen.
        Layout(ui.closeZoomUI, 1820, 980);
        // The tutorials' clips, which sound as they show
        foreach (TutorialElementUI tutorial in gameController.GetComponentsInChildren<TutorialElementUI>(true))
        {
            // GetComponentsInChildren with true also finds inactive tutorials, so each one gets
            // its Animator whether it is shown or not.
            tutorial.gameObject.AddComponent<Animator>();
        }

        MainMenu menu = ui.mainMenu;
        menu.selectSaveMenu.levelsI18n = Array.ConvertAll(new int[9], level => new I18nEntry());
        // Each menu numbers its buttons from 0 in the order listed, and resume and title reuse the
        // play and quit places at y 640 and 440.
        Button(menu.rootMenu.playButton, 0, 960, 640);
        Button(menu.rootMenu.quitButton, 1, 960, 440);
        Button(menu.rootMenu.resumeButton, 2, 960, 640);
        Button(menu.rootMenu.titleButton, 3, 960, 440);
        Button(menu.selectSaveMenu.save1Button, 0, 960, 760);
        Button(menu.selectSaveMenu.save2Button, 1, 960, 540);
        Button(menu.selectSaveMenu.save3Button, 2, 960, 320);
        Button(menu.selectSaveMenu.backButton, 3, 200, 100);
        Button(menu.playMenu.continueButton, 0, 960, 640);
        Button(menu.playMenu.newGameButton, 1, 960, 540);
        Button(menu.playMenu.backButton, 2, 200, 100);

        // Each item is owned once the place's interactive of its index is used (Places.FirstPlace holds them)
        ItemType[] itemTypes = (ItemType[])Enum.GetValues(typeof(ItemType));
        InventoryItemManager itemManager = ui.inventoryUI.itemManager;
        // One child per ItemType in enum order, named after the value, so items[i] belongs to the
        // i-th ItemType.
        itemManager.items = Array.ConvertAll(itemTypes, type => Builder.Child(type.ToString(), itemManager.transform));
        // An ItemType of value 3, say, gets interactiveId 3; itemDefs keeps the same enum order as
        // items.
        ui.inventoryUI.itemDefs = Array.ConvertAll(itemTypes, type => new ItemDefinition { itemType = type, ownedState = new AbstractInteractiveLoader { interactiveId = (int)type } });

        LanguageController languages = gameController.languageController;
        languages.devotLanguage = Language("devot");
        languages.guerrierLanguage = Language("guerrier");
        languages.bardeLanguage = Language("barde");
        languages.alchimisteLanguage = Language("alchimiste");
        languages.reclusLanguage = Language("reclus");
        return gameController.gameObject;
    }

    /// <summary>
    /// The runes array is sized from nbRunes, so the count and the array length always agree.
    /// </summary>
    private static LanguageDefinition Language(string prefix)
    {
        LanguageDefinition language = new LanguageDefinition();
        language.i18nPrefix = prefix;
        language.nbRunes = 4;
        language.runes = Array.ConvertAll(new int[language.nbRunes], i => new RuneDefinition());
        return language;
    }

    // Each language's journal: its keys in a row, and two pages of one slot a side, runes 0 | 1 and 2 | 3.
    public static GameObject Journal()
    {
        Journal journal = Builder.Make<Journal>("Journal");
        // Walks LanguageType values 0 to 4 by cast, so it covers five languages and needs
        // GetJournalLanguageUI to return a UI for each of them.
        for (int l = 0; l < 5; l++)
        {
            JournalLanguageUI lang = journal.GetJournalLanguageUI((LanguageType)l);
            lang.language = (LanguageType)l;
            lang.keys = new JournalKeyUI[4];
            // Two lines by two rows, which fits the four keys made below.
            lang.nbLine = lang.nbRaw = 2;
            for (int i = 0; i < lang.keys.Length; i++)
            {
                lang.keys[i] = Builder.Make<JournalKeyUI>("Key" + i, lang.transform);
                lang.keys[i].runeId = i;
                Layout(lang.keys[i], 200 + 100 * i, 100);
            }
            // Runes 0 and 1 go on the first page and 2 and 3 on the second, so each of the four
            // runes has exactly one slot.
            lang.pages = new[] { Page(journal, lang.language, 0, 1), Page(journal, lang.language, 2, 3) };
            // The left, right and active tabs each get a JournalOngletImageUI on their animator's
            // object, set to this language.
            foreach (JournalLanguageUI.JournalOnglet onglet in new[] { lang.ongletLeft, lang.ongletRight, lang.ongletActive })
            {
                onglet.ongletAnimator.gameObject.AddComponent<JournalOngletImageUI>().language = lang.language;
            }
        }
        // SetParent with false keeps the bulle's local position, rotation and scale as it moves
        // under a new PnjRappel child; the inscription below moves the same way.
        journal.bulle.transform.SetParent(Builder.Child("PnjRappel", journal.transform).transform, false);
        journal.inscription.transform.SetParent(Builder.Child("InscriptionRappel", journal.transform).transform, false);
        journal.pageSlotBoxTemplate.transform.SetParent(journal.ui2DRoot, false);
        Layout(journal.pageSlotBoxTemplate, 0, 0);
        Layout(journal.prevPage, 100, 540);
        Layout(journal.nextPage, 1820, 540);
        Layout(journal.prevRappel, 100, 900);
        Layout(journal.nextRappel, 400, 900);
        journal.bulleTipsSprites = Sprites();
        journal.pnjExilSprites = Sprites(1);
        journal.journalPadTips.assignIndics = journal.journalPadTips.annotationIndics = journal.journalPadTips.deleteIndics = Sprites();
        return journal.gameObject;
    }

    private static JournalLanguageUI.JournalPage Page(Journal journal, LanguageType language, int leftRune, int rightRune)
    {
        // The left half sits at x -2 and the right half at x 2, each holding the single rune slot
        // it is given.
        return new JournalLanguageUI.JournalPage { leftPage = HalfPage(journal, language, leftRune, -2f), rightPage = HalfPage(journal, language, rightRune, 2f) };
    }

    // A half page with one slot, in front of the journal's camera.
    private static JournalHalfPageUI HalfPage(Journal journal, LanguageType language, int runeId, float x)
    {
        JournalHalfPageUI half = Builder.Make<JournalHalfPageUI>("HalfPage", journal.journalRoot);
        JournalSlotUI slot = Builder.Make<JournalSlotUI>("Slot" + runeId, half.transform);
        slot.runeId = runeId;
        slot.language = language;
        // lookRunes is left null for these slots, while additionnalPageRunes below gets an empty
        // array.
        slot.lookRunes = null;
        // World position, 2 units to either side of the centre and 10 along z.
        slot.transform.position = new Vector3(x, 0f, 10f);
        half.pageSlots = new[] { slot };
        half.additionnalPageRunes = new JournalLookRune[0];
        return half;
    }

    // A screen-wide hover catcher under the buttons, and a turning item per ItemType with a devots' rune 1 written on
    // it, seen by the inventory camera above the world.
    public static GameObject Inventory()
    {
        Inventory inventory = Builder.Make<Inventory>("Inventaire");
        // EmptyOverableUI on the root, together with a 3840x2160 size (twice 1920x1080 each way),
        // makes the hover catcher span the screen.
        inventory.gameObject.AddComponent<EmptyOverableUI>();
        ((RectTransform)inventory.transform).sizeDelta = new Vector2(3840f, 2160f);
        // The camera sits 50 up with a 40 degree field of view; each item below is placed at (0,
        // 50, 3), 3 units from it along z.
        inventory.zoneCamera.transform.position = new Vector3(0f, 50f, 0f);
        inventory.zoneCamera.fieldOfView = 40f;
        inventory.itemRotationSpeed = 90f;
        ItemType[] types = (ItemType[])Enum.GetValues(typeof(ItemType));
        inventory.items = Array.ConvertAll(types, type =>
        {
            ItemZoom item = Builder.Make<ItemZoom>(type.ToString(), inventory.transform);
            item.type = type;
            item.transform.position = new Vector3(0f, 50f, 3f);
            InventoryLookRune rune = Builder.Make<InventoryLookRune>("Rune", item.transform);
            // The rune goes on the Journal layer and gets a BoxCollider, giving it a shape to be
            // hit.
            rune.gameObject.layer = LayerMask.NameToLayer("Journal");
            rune.gameObject.AddComponent<BoxCollider>();
            // Every item's rune carries the same inscription: DEVOTS rune 1 with an empty i18n
            // entry.
            rune.inscription.inscription = new SpeechLine { language = LanguageType.DEVOTS, runes = new[] { 1 }, i18n = new I18nEntry() };
            item.lookRunes = new[] { rune };
            return item;
        });
        inventory.itemManager.items = Array.ConvertAll(types, type => Builder.Child(type.ToString(), inventory.itemManager.transform));
        inventory.indics = inventory.prevPage.indics = inventory.nextPage.indics = Sprites();
        // Only the previous-page button is flagged prev; both page buttons share the inventory's
        // indicator sprites.
        inventory.prevPage.prev = true;
        Layout(inventory.prevPage, 100, 540);
        Layout(inventory.nextPage, 1820, 540);
        Layout(inventory.combineButton, 960, 100);
        Layout(inventory.quitButton, 1800, 1000);
        return inventory.gameObject;
    }

    // The terminal's screens: a number picture per terminal, its tabs along the top.
    public static GameObject Terminal()
    {
        TerminalUI terminal = Builder.Make<TerminalUI>("Terminal");
        TerminalNavigationUI navigation = terminal.terminalNavigationUI;
        navigation.numeroSprites = Sprites(1);
        navigation.prevMenuSprites = navigation.nextMenuSprites = Sprites();
        navigation.statusButton.newType = TerminalUI.TerminalOngletType.STATUS;
        navigation.linkButton.newType = TerminalUI.TerminalOngletType.LINK;
        Layout(navigation.travelButton, 200, 1000);
        Layout(navigation.statusButton, 400, 1000);
        Layout(navigation.linkButton, 600, 1000);
        return terminal.gameObject;
    }

    public static GameObject Player()
    {
        GameObject player = new GameObject("Player");
        HumanoidMove move = Builder.Make<HumanoidMove>("Humanoid", player.transform);
        Settle(move);
        // Unlike PNJ skins, the player's humanoid is allowed to walk on portals.
        move.walkOnPortal = true;
        Body(move.gameObject, "Player");
        // The trigger box is 1 x 1.8 x 1 centred at y 1, so it spans y 0.1 to 1.9 and is wider
        // than the 0.6 body box that Body gives.
        BoxCollider trigger = Builder.Child("CollisionTrigger", move.transform).AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(1f, 1.8f, 1f);
        trigger.center = new Vector3(0f, 1f, 0f);
        trigger.gameObject.AddComponent<PlayerCollisionTrigger>();
        PlayerController controller = player.AddComponent<PlayerController>();
        Builder.Fill(controller, 0);
        controller.playerJournal.gameObject.AddComponent<Animator>();
        // Five particle systems, Tatoo0 to Tatoo4, under the tattoo's transform.
        controller.tatoo.tatooParticles = Array.ConvertAll(new int[5], i => Builder.Make<ParticleSystem>("Tatoo" + i, controller.tatoo.transform));
        return player;
    }

    // A PNJ's skin: the humanoid that the PNJ moves and animates.
    public static GameObject Skin(string name)
    {
        PNJSkin skin = Builder.Make<PNJSkin>(name);
        skin.variations = new GameObject[0];
        HumanoidMove move = skin.gameObject.AddComponent<HumanoidMove>();
        // Settle runs after Fill, so its speeds are kept whatever Fill has set.
        Builder.Fill(move, 0);
        Settle(move);
        // Needs a HumanoidAnimator on the skin or below it; every PNJ skin's footsteps play the
        // single event Play_FS_Pnj.
        move.GetComponentInChildren<HumanoidAnimator>().footStepSound.footStepSoundEvents = new[] { "Play_FS_Pnj" };
        return skin.gameObject;
    }

    /// <summary>
    /// Shared by the player and the PNJ skins; walking back keeps the walk speed but gets only 0.5
    /// acceleration against 20 forward.
    /// </summary>
    private static void Settle(HumanoidMove move)
    {
        move.walkSpeed = 2f;
        move.runSpeed = 4f;
        move.acceleration = 20f;
        move.walkBackSpeed = 2f;
        move.walkBackAcceleration = 0.5f;
        move.angularSpeed = 720f;
        move.rotationSpeed = move.iddleRotationSpeed = move.coverIddleRotationSpeed = 720f;
        move.onStopSpeed = move.onStartSpeed = 10f;
        move.lookAngleMax = 90f;
    }

    public static void Body(GameObject body, string layer)
    {
        // Puts the object on the named layer and adds a 0.6 x 1.8 x 0.6 box whose centre at half
        // height runs it from the feet at y 0 to y 1.8.
        body.layer = LayerMask.NameToLayer(layer);
        BoxCollider box = body.AddComponent<BoxCollider>();
        box.size = new Vector3(0.6f, 1.8f, 0.6f);
        box.center = new Vector3(0f, 0.9f, 0f);
    }

    // One picture each, by default one per kind of controller.
    private static Sprite[] Sprites(int count = 0)
    {
        // A count of 0 or less means one sprite per InputsController.ControllerType value;
        // Sprites(4) gives four new sprites.
        return Array.ConvertAll(new int[count > 0 ? count : Enum.GetValues(typeof(InputsController.ControllerType)).Length], i => new Sprite());
    }

    private static void Button(MainMenuButton button, int buttonId, float x, float y)
    {
        // Layout first sets 80x80 and the size line below then widens it to 400x80, so these two
        // steps must stay in this order.
        button.buttonId = buttonId;
        Layout(button, x, y);
        ((RectTransform)button.transform).sizeDelta = new Vector2(400f, 80f);
    }

    private static void Layout(Component ui, float x, float y)
    {
        // The cast throws InvalidCastException unless the transform is a RectTransform; the
        // position is set in world space and the size is always 80x80.
        RectTransform rect = (RectTransform)ui.transform;
        rect.position = new Vector3(x, y, 0f);
        rect.sizeDelta = new Vector2(80f, 80f);
    }
}
