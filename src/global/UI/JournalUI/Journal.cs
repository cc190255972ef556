/*
 * Runs the in-game journal as a state machine that Loop advances once per call. TryOpen pauses the
 * game and waits two calls, then Loop asks the journal screenshooter for an image; SetScreenShot
 * receives it and moves to NEED_OPEN. The next Loop builds the view, moves the shared scene camera
 * to the journal zone and waits for waitAnimation to clear before reaching OPENED. Close runs the
 * close animation, after which Loop restores the saved camera, shadows, culling mask, zoom and
 * terminal effect and ends the pause. While open, page turns, language switches, new rune keys and
 * page validation are routed to the five JournalLanguageUI views, mostly the one for
 * targetLanguage, with three wait flags blocking clicks, tutorials and pad browsing during
 * animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Video;

/// <summary>
/// Enumerating a Journal yields at most one BulleTradUI, the bubble's or the inscription's,
/// depending on which GameObject is active; GetBulles hands out the journal itself for this.
/// </summary>
public class Journal : MonoBehaviour, AbstractPadUI, IEnumerable<BulleTradUI>
{
    // Global state
    private enum JournalState
    {
        /// <summary>
        /// Opening runs CLOSED, WAIT, NEED_SCREENSHOT, NEED_OPEN, WAIT_OPEN_ANIMATION, OPENED in
        /// that order, and closing goes OPENED, WAIT_CLOSE_ANIMATION, CLOSED; other code reads the
        /// state through IsClosed, BeforeScreenshot, IsOpened and OnPause.
        /// </summary>
        CLOSED  = 0,
        WAIT = 1,
        NEED_SCREENSHOT = 2,
        NEED_OPEN = 3,
        WAIT_OPEN_ANIMATION = 4,
        OPENED = 5,
        WAIT_CLOSE_ANIMATION = 6,
    }

    // Animator const
    private const string CLOSE_JOURNAL = "CloseJournal";
    /// <summary>
    /// Trigger names for globalAnimator; ResetTriggers clears both before either is set, so a
    /// leftover trigger cannot start a second transition.
    /// </summary>
    private const string CHANGE_ONGLET = "ChangeOnglet";

    [Header("Core")]
    public ZoneCamera journalZoneCamera;
    public Canvas canvas3D;
    public JournalCloseUI closeButton;
    public JournalQuitUI quitButton;

    [Header("LanguageRoot")]
    public JournalLanguageUI devotLanguage;
    public JournalLanguageUI guerrierLanguage;
    public JournalLanguageUI bardeLanguage;
    public JournalLanguageUI alchimisteLanguage;
    public JournalLanguageUI reclusLanguage;

    [Header("Medaillon")]
    public BulleUI inscription;
    public RawImage inscriptionMedaillon;
    public Image inscriptionMedaillonMask;

    public BulleUI bulle;
    public Transform pnjRoot;
    public Image pnjMedaillon;
    public Image pnjMedaillonMask;
    public Image pnjExilImg;
    /// <summary>
    /// Indexed by the rappel type's integer value minus one, clamped to the array bounds, when a
    /// bubble is shown for a non-PNJ rappel type.
    /// </summary>
    public Sprite[] pnjExilSprites;

    [Header("Illustrations")]
    public Image leftIllustration;
    public Image rightIllustration;
    
    [Header("TurnPages")]
    public JournalTurnPageUI prevPage;
    public JournalTurnPageUI nextPage;
    public JournalTurnRappelUI prevRappel;
    public JournalTurnRappelUI nextRappel;

    [Header("Keys")]
    public Transform ui2DRoot;
    public Transform journalRoot;
	public Light journalLight;
    public JournalKeyDragUI keyDrag;
    public JournalSlotBoxUI pageSlotBoxTemplate;
    public JournalAnnotationFeedback feedBack;
    public Animator keyValidHalo;

    // Blur
    public float blurIntensity;

    // Materials
    public Sprite slotEmpty;
    public Sprite slotAssign;
    public Sprite slotValid;
    public Sprite slotLinked;

    public Material edgeJournal;

    [Header("Pad Buttons")]
    public JournalPadTips journalPadTips;
    public GameObject ongletPadXbox;
    public GameObject ongletPadPS;
    public GameObject ongletPadSwitch;
    public GameObject ongletPadPrev;
    public GameObject ongletPadNext;
    public GameObject ongletPadPrevMask;
    public GameObject ongletPadNextMask;
    public Image bulleTips;
    public Image inscriptionTips;

    /// <summary>
    /// Indexed directly by the integer value of the controller type in Loop, so it needs an entry
    /// for every non-keyboard controller type value that can occur.
    /// </summary>
    public Sprite[] bulleTipsSprites;

    [Header("Survivor puzzles")]
    public SurvivorPuzzleUI survivorPuzzleTemplate;
    public SurvivorPadPuzzleUI[] survivorPuzzlePadUIs;

    // Global state
    private JournalState state;
    /// <summary>
    /// The journal reuses the game camera instead of owning one, so its transform, field of view
    /// and culling mask are saved before opening and put back when the close animation ends.
    /// </summary>
    private Camera defaultCamera;
    private Vector3 previousPosition;
    private Quaternion previousRotation;
    private float previousFov;
    /// <summary>
    /// Shadow distance before opening; the journal zone's own distance replaces it while the
    /// journal is up.
    /// </summary>
    public float previousShadowDistance;
    private ColorEffect colorEffect;
    private ZoomEffect zoomEffect;
    /// <summary>
    /// Whether zoom was active when the journal opened; Loop switches zoom off for the journal and
    /// restores this value on close.
    /// </summary>
    private bool zoomEnabled;

    /// <summary>
    /// Only the Journal and JournalPNJ layers, so while open the camera draws nothing else; this is
    /// why instantiated PNJ skins are moved onto JournalPNJ.
    /// </summary>
    private int journalCameraMask;
    /// <summary>
    /// Captured once in Init from the camera, then written back on close and by ClearJournal.
    /// </summary>
    private int sceneCameraMask;

    // Comutation state
    private int nbWaitFrame;
    /// <summary>
    /// First Animator found under this object; it receives the close and language-change triggers.
    /// </summary>
    private Animator globalAnimator;
    /// <summary>
    /// Set while the open, close or a language validation animation runs; Loop only completes an
    /// open or close once it is false, and EndAnimation or DisplayLanguagePopup clears it.
    /// </summary>
    private bool waitAnimation = false;
    /// <summary>
    /// Set during a language change or a new rune key animation; UpdateNewKeys resets it.
    /// </summary>
    private bool waitRuneAnimation = false;
    /// <summary>
    /// Set by ValidPage and cleared by ValidNextSlot once its queue is empty.
    /// </summary>
    private bool waitValidAnimation = false;

    // Current language
    private LanguageType targetLanguage;

    // Skin pour le PNJ présent dans le journal
    private Dictionary<PNJSkinType, PNJSkin> skinJournalMap;
    /// <summary>
    /// Skin shown under pnjRoot for the current rappel, or null for inscriptions and rappels
    /// without a PNJ; hidden in Loop's close branch.
    /// </summary>
    private PNJSkin currentSkin;

    // Rappels
    private SpeechLine[] speechLines;
    /// <summary>
    /// Index of the shown speech line; RefreshRappel keeps it within 0..speechLineMax.
    /// </summary>
    private int speechLineId;
    /// <summary>
    /// Highest reachable line index, capped at speechLines.Length - 1 by OpenJournal, and 0 when
    /// there are no lines.
    /// </summary>
    private int speechLineMax;
    /// <summary>
    /// When true the lines go to the inscription bubble over the screenshot medallion instead of
    /// the PNJ bubble.
    /// </summary>
    private bool isInscription;
    /// <summary>
    /// Set by the OpenJournal overloads and consumed by TryOpen, which starts opening only while it
    /// is set.
    /// </summary>
    private bool needOpen;
    /// <summary>
    /// Pool of slot boxes; element 0 is the template itself, clones are added by ShowSlotBoxes and
    /// boxes are only ever hidden, never removed.
    /// </summary>
    private List<JournalSlotBoxUI> pageSlotBoxes;
    /// <summary>
    /// Slots waiting for their validation step, taken one at a time by ValidNextSlot.
    /// </summary>
    private Queue<JournalSlotUI> slotToValid;

    // AutoOpen
    private bool autoOpen;

    // Browser
    private UIPageBrowser pageBrowser;
    /// <summary>
    /// True while pad navigation runs through pageBrowser over the page's slots or runes instead of
    /// the language view's own browser.
    /// </summary>
    private bool onPageBrowser;

    /// <summary>
    /// Terminal mode of the color effect when the journal opened, restored on close.
    /// </summary>
    private bool wasOnTerminal;
    /// <summary>
    /// Anything other than PNJ hides the 3D skin and its medallion and shows pnjExilImg instead.
    /// </summary>
    private JournalPnjRappelType pnjRappelType;
    /// <summary>
    /// Set when a slot validates so achievements are refreshed once the validation queue empties;
    /// cleared on open and after the refresh.
    /// </summary>
    private bool needRefreshAchivements;

    /// <summary>
    /// Must run before any other member: it fetches the camera, effects and animator the rest use,
    /// captures the scene culling mask, starts CLOSED with the GameObject inactive, and hides every
    /// pad hint and tip until Loop decides what to show.
    /// </summary>
    public void Init()
    {
        // State
        this.state = JournalState.CLOSED;

        // Initialisation du canvas
        this.gameObject.SetActive(false);
        GameController gameController = GameController.GetInstance();
        this.defaultCamera = gameController.GetCameraController().GetCamera();
        this.canvas3D.worldCamera = this.defaultCamera;

        // Get the screenshooter target
        this.colorEffect = ((ColorEffect)UnityEngine.Object.FindObjectOfType(typeof(ColorEffect)));
        // colorEffect and zoomEffect are looked up once here and then used directly, so both must
        // exist in the scene when Init runs.
        this.zoomEffect = gameController.GetUIController().cutoffUI.zoomUI.zoomEffect;
        this.zoomEnabled = false;

        // Masque pour la caméra du journal
        this.journalCameraMask = LayerMask.GetMask("Journal", "JournalPNJ");
        this.sceneCameraMask = this.defaultCamera.cullingMask;

        // Attente
        this.nbWaitFrame = 0;

        // Animator global
        this.globalAnimator = this.GetComponentInChildren<Animator>();
        this.waitAnimation = false;
        this.waitRuneAnimation = false;
        this.waitValidAnimation = false;

        // Boutons
        this.closeButton.Init();
        this.quitButton.Init();

        // Pages
        this.prevPage.Init();
        this.nextPage.Init();

        // Rappel
        this.prevRappel.Init();
        this.nextRappel.Init();

        // Onglets
        this.targetLanguage = LanguageType.DEVOTS;
        // Each view receives this journal; targetLanguage starts at DEVOTS, and Loop replaces it
        // with the first known language if it is still unknown when the journal opens.
        this.devotLanguage.Init(this);
        this.guerrierLanguage.Init(this);
        this.bardeLanguage.Init(this);
        this.alchimisteLanguage.Init(this);
        this.reclusLanguage.Init(this);

        // Rappels
        this.bulle.Init();
        this.inscription.Init();

        // Page slots
        this.feedBack.Init();

        // Conversation
        this.speechLines = null;
        this.speechLineId = 0;
        this.speechLineMax = 0;
        this.isInscription = false;
        this.needOpen = false;
        this.needRefreshAchivements = false;
        this.skinJournalMap = new Dictionary<PNJSkinType, PNJSkin>();
        this.pageSlotBoxes = new List<JournalSlotBoxUI>();
        // Because the template is the first pooled box, ShowSlotBoxes clones only when a page
        // needs more than one box.
        this.pageSlotBoxes.Add(this.pageSlotBoxTemplate);
        this.pageSlotBoxTemplate.gameObject.SetActive(false);
        this.slotToValid = new Queue<JournalSlotUI>();
        this.keyValidHalo.gameObject.SetActive(false);

        // Auto open journal
        this.autoOpen = false;

        // Browser
        this.pageBrowser = null;
        this.onPageBrowser = false;

        // Onglet de bas d'écran
        this.ongletPadXbox.SetActive(false);
        this.ongletPadPS.SetActive(false);
        this.ongletPadSwitch.SetActive(false);
        this.ongletPadPrev.SetActive(false);
        this.ongletPadNext.SetActive(false);
        this.ongletPadPrevMask.SetActive(false);
        this.ongletPadNextMask.SetActive(false);

        this.bulleTips.gameObject.SetActive(false);
        this.inscriptionTips.gameObject.SetActive(false);

        this.pnjRappelType = JournalPnjRappelType.PNJ;
    }

    // Ferme le journal
    public void Close()
    {
        // Only an open journal can close; calls during opening or an ongoing close do nothing. The
        // teardown itself waits in Loop until waitAnimation is cleared after the close trigger.
        if (state == JournalState.OPENED)
        {
            GameController gameController = GameController.GetInstance();
            state = JournalState.WAIT_CLOSE_ANIMATION;
            waitAnimation = true;
            this.ResetTriggers();
            this.globalAnimator.SetTrigger(CLOSE_JOURNAL);
            gameController.GetUIController().tutorialUI.Hide();            
            // The page browser is kept between openings, so its position is put back to the start
            // here.
            if(this.pageBrowser!=null)
                this.pageBrowser.ResetPosition(0, 0);
            this.onPageBrowser = false;
            this.HideSlotBoxes();

            // Save
            gameController.GetPlaceController().GetGameSave().TrySaveJournal();

            // Quit keyboard
            gameController.GetPlateformController().ResetVirtualKeyboard();

        }
    }

    // Ouvre le journal
    public void OpenJournal(SpeechLine[] newSpeechLines, int newSpeechLineId, int newSpeechLineMax, PNJ pnj, bool newIsInscription, HumanoidAnimator pnjAnimator, JournalPnjRappelType newPnjRappelType)
    {
        // Stores the rappel and prepares the skin but does not open anything: it either sets
        // needOpen for TryOpen or, when the keyboard terminal is open, authorises auto-open and
        // hides the terminal.
        TerminalKeyboardsUI terminalUI = GameController.GetInstance().GetUIController().terminalKeyboardsUI;
        this.pnjRappelType = newPnjRappelType;

        // Lecture des conversations
        this.speechLines = newSpeechLines;
        if (this.speechLines == null || this.speechLines.Length == 0)
        {
            this.speechLineId = 0;
            this.speechLineMax = 0;
        }
        else
        {
            // Example: five lines with newSpeechLineMax 10 give speechLineMax 4, and an id of 2
            // stays 2; null or empty lines reset both to 0.
            this.speechLineId = Mathf.Clamp(newSpeechLineId, 0, this.speechLines.Length);
            this.speechLineMax = Mathf.Min(this.speechLines.Length - 1, newSpeechLineMax);
        }

        // On supprime les skins affichés
        foreach (var skin in this.skinJournalMap.Values)
            skin.gameObject.SetActive(false);

        // Détection d'inscription sur zoom
        if (GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom())
            this.isInscription = true;
        else
            this.isInscription = newIsInscription;
        
        // Affichage du PNJ associé si ce n'est pas déjà fait
        if (pnj != null && !this.isInscription)
        {
            PNJSkin pnjSkin;
            // Skins are cached per skin type, so each type is instantiated once and reused on
            // later openings.
            if (!this.skinJournalMap.TryGetValue(pnj.skinType, out pnjSkin))
            {
                // Every renderer moves to JournalPNJ so the skin is drawn under journalCameraMask.
                int journalPNJLayer = LayerMask.NameToLayer("JournalPNJ");
                pnjSkin = Instantiate(GameController.GetInstance().pnjSkinLoader.GetSkin(pnj.skinType), this.pnjRoot);
                this.skinJournalMap.Add(pnj.skinType, pnjSkin);
                pnjSkin.transform.localPosition = pnjSkin.journalOffset;
                pnjSkin.transform.localEulerAngles = pnjSkin.journalRotationOffset;
                pnjSkin.ShowAllVariations();
                foreach(var renderer in pnjSkin.gameObject.GetComponentsInChildren<Renderer>())
                    renderer.gameObject.layer = journalPNJLayer;
                pnjSkin.Init4Journal();
            }

            // Runs on every opening, cached or new, to apply the PNJ's current variation and
            // animator.
            pnjSkin.Reset4Journal(pnj.skinVariationId, pnjAnimator);
            this.currentSkin = pnjSkin;
        }
        else
        {
            this.currentSkin = null;
        }

        // TryOpen refuses while the keyboard terminal is open, so instead of needOpen this
        // authorises auto-open and hides the terminal.
        if (terminalUI.IsOpen())
        {
            this.AuthoriseAutoOpen();
            terminalUI.Hide(true);
        }
        else
        {
            // needOpen with autoOpen false lets TryOpen proceed while NeedOpen reports false.
            needOpen = true;
            this.autoOpen = false;
        }
    }

    // Ouvre un journal sans rappel
    public void OpenJournal(bool searchRappel)
    {
        // Opens without a given rappel; the rappel fields are cleared before SearchRappel runs, so
        // anything the search stores through them is not wiped afterwards.
        UIController uiController = GameController.GetInstance().GetUIController();
        TerminalKeyboardsUI terminalUI = uiController.terminalKeyboardsUI;

        // In this branch the search always runs, whatever searchRappel says, and the opening
        // itself is left to AutoOpenJournal.
        if (terminalUI.IsOpen())
        {
            this.speechLines = null;
            this.speechLineId = 0;
            this.speechLineMax = 0;
            this.isInscription = false;
            this.currentSkin = null;
            this.SearchRappel();
            this.AuthoriseAutoOpen();
            terminalUI.Hide(true);
            return;
        }

        TerminalUI terminal = uiController.GetTerminalUI();

        // When the terminal's name link is selected, needOpen is set but the previous rappel
        // fields are left untouched.
        needOpen = true;
        this.autoOpen = false;

        // Si le terminal est sur le nom, on ne passe pas par là
        if (terminal.IsDisplayed() && terminal.terminalLinkUI.IsSelected())
            return;

        this.speechLines = null;
        this.speechLineId = 0;
        this.speechLineMax = 0;
        this.isInscription = false;
        this.currentSkin = null;

        if (searchRappel)
            this.SearchRappel();
    }

    /// <summary>
    /// Tries three sources in order and stops at the first: an assigned, displayed speech that is
    /// not talking, then the terminal link's current bulle, then the interactive at the player's
    /// current spot. The spot and interactive checks compare exact types, so subclasses of
    /// InteractionSpot, LookInteractive or ActionInteractive do not match.
    /// </summary>
    private void SearchRappel()
    {
        // Recherche de conversation
        bool rappelFound = false;
        List<SpeechUI> speechUIs = GameController.GetInstance().GetUIController().GetSpeechsUI();
        foreach (SpeechUI speech in speechUIs)
        {
            if (speech.IsAssigned() && speech.IsDiplayed() && !speech.IsTalking())
            {
                speech.GetFirstBulle().trad.ForceOpenJournal();
                rappelFound = true;
                break;
            }
        }

        // Recherche de conversation dans le terminal s'il n'y a pas de rappel de conversation
        if (!rappelFound)
        {
            GameController gameController = GameController.GetInstance();
            PlayerController playerController = gameController.GetPlayerController();
            UIController uiController = gameController.GetUIController();

            TerminalUI terminalUI = uiController.GetTerminalUI();
            if (terminalUI.IsDisplayed() && terminalUI.terminalLinkUI.gameObject.activeSelf)
            {
                terminalUI.terminalLinkUI.GetCurrentBulle().trad.ForceOpenJournal();
                return;
            }

            // Sinon, on chope le rappel en cours s'il y en a un
            if (playerController != null &&  !uiController.GetVisiocodeUI().IsDisplayed())
            {
                // Reached only with a player controller and while the visiocode UI is not
                // displayed.
                AbstractSpot playerSpot = playerController.GetHumanoid().GetCurrentSpot();
                if (playerSpot.GetType().Equals(typeof(InteractionSpot)))
                {
                    AbstractInteractive interactive = ((InteractionSpot)playerSpot).GetInteractive();
                    if (interactive.GetType().Equals(typeof(LookInteractive)))
                    {
                        ((LookInteractive)interactive).OpenJournal(null);
                    }
                    else if (interactive.GetType().Equals(typeof(ActionInteractive)))
                    {
                        ((ActionInteractive)interactive).OpenJournal(null);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Acts only after AuthoriseAutoOpen; OpenJournal(false) then clears autoOpen again unless the
    /// keyboard terminal is still open.
    /// </summary>
    public void AutoOpenJournal()
    {
        if (this.autoOpen)
        {
            GameController.GetInstance().PlayGlobalSound("Play_journal_open", false);
            this.OpenJournal(false);
        }
    }

    public void AuthoriseAutoOpen()
    {
        this.autoOpen = true;
    }

    // Launch de l'ouverture
    public void TryOpen()
    {
        // Meant to be called repeatedly; acts only when closed, requested and with the keyboard
        // terminal hidden. It pauses, saves camera and shadow settings for Loop's close branch,
        // and sets a two-call wait: Loop takes nbWaitFrame to 1, then 0, and launches the
        // screenshot on the second call.
        GameController gameController = GameController.GetInstance();
        UIController uiController = gameController.GetUIController();
        if (state == JournalState.CLOSED && needOpen && !uiController.terminalKeyboardsUI.IsOpen())
        {
            // On doit le faire avant la pause pour ne pas récupérer des images osef
            gameController.GetPauseController().EnterPause(true, false, true);
            state = JournalState.WAIT;
          
            // il faut attendre que l'image soit prise
            nbWaitFrame = 2;
            // blurIntensity restarts at zero on each opening.
            this.blurIntensity = 0f;

            // On sauvegarde
            this.previousPosition = this.defaultCamera.transform.position;
            this.previousRotation = this.defaultCamera.transform.rotation;
            this.previousFov = this.defaultCamera.fieldOfView;
            this.previousShadowDistance = QualitySettings.shadowDistance;

            JournalOpenUI journalOpenUI = uiController.journalOpenUI;
            journalOpenUI.ForceExit();
            journalOpenUI.over.gameObject.SetActive(false);
            uiController.HideInGameTutorials();

            this.needOpen = false;
        }
    }
    /// <summary>
    /// True only for a pending open while auto-open is authorised; a plain request, where autoOpen
    /// is false, gives false.
    /// </summary>
    public bool NeedOpen()
    {
        return this.needOpen && autoOpen;
    }

    /// <summary>
    /// Called every frame in every state: it advances the state machine, then updates hover,
    /// cursor, buttons, pad hints, pad tips and the active view. The NEED_OPEN branch sets
    /// waitAnimation, so the end-of-animation block cannot complete the open in that same call.
    /// </summary>
    public void Loop()
    {
        GameController gameController = GameController.GetInstance();
        InputsController inputsController = gameController.GetInputsController();
        LanguageController languageController = gameController.GetLanguageController();
        PlaceController placeController = gameController.GetPlaceController();

        bool isTrilingual = languageController.HasSeveralLanguages();
        InputsController.ControllerType controllerType = inputsController.GetControllerType();

        // Démarrage de l'ouverture
        if (state == JournalState.NEED_OPEN)
        {
            // Non-short-circuit OR: true when a page is available or several languages exist; it
            // also decides whether journalRoot is shown.
            bool hasAvailablePage = languageController.HasAvailablePage() | isTrilingual;

            // Désactivation des canvas
            gameController.GetUIController().EnableCanevas(false);
            inputsController.ExitAllUI();

            // Activation du root
            this.gameObject.SetActive(true);

            // Onglet Reset
            this.closeButton.Resume();
            this.quitButton.Resume();
            this.prevPage.Resume();
            this.nextPage.Resume();
            this.feedBack.Resume();

            // Resuming all five views with the fallback language keeps their selection consistent
            // with targetLanguage.
            bool languageDisabled = languageController.GetLanguageData(this.targetLanguage).GetState() == LanguageData.LanguageDataState.UNKNOW;
            if (languageDisabled)
                this.targetLanguage = languageController.GetFirstKnownLanguage();
            this.devotLanguage.Resume(this.targetLanguage        , isTrilingual, hasAvailablePage);
            this.guerrierLanguage.Resume(this.targetLanguage     , isTrilingual, hasAvailablePage);
            this.bardeLanguage.Resume(this.targetLanguage        , isTrilingual, hasAvailablePage);
            this.alchimisteLanguage.Resume(this.targetLanguage   , isTrilingual, hasAvailablePage);
            this.reclusLanguage.Resume(this.targetLanguage       , isTrilingual, hasAvailablePage);
            this.journalRoot.gameObject.SetActive(hasAvailablePage);
            this.journalLight.gameObject.SetActive(true); // reactivate because if keyboards were loaded journal light was disabled
            // Any leftover dragged key is hidden before the view is rebuilt.
            this.keyDrag.Hide();

            // Contenu
            this.GetJournalLanguageUI(this.targetLanguage).UpdatePages();

            // Reset conversation
            if (this.speechLines == null || this.speechLines.Length == 0)
            {
                // No speech lines: both bubbles, the PNJ root, exil image and both medallions are
                // hidden.
                this.bulle.Hide();
                this.bulle.Desactivate();
                this.bulle.transform.parent.gameObject.SetActive(false);
                this.pnjRoot.gameObject.SetActive(false);
                this.pnjExilImg.gameObject.SetActive(false);
                this.pnjMedaillon.gameObject.SetActive(false);
                this.pnjMedaillonMask.gameObject.SetActive(false);
                
                this.inscription.Hide();
                this.inscription.Desactivate();
                this.inscription.transform.parent.gameObject.SetActive(false);
                this.inscriptionMedaillon.gameObject.SetActive(false);
                this.inscriptionMedaillonMask.gameObject.SetActive(false);
            }
            // Conversation affichée
            else if (this.isInscription)
            {
                // Inscription: the PNJ side is hidden and the inscription is shown over the
                // screenshot medallion set by SetScreenShot.
                this.bulle.Hide();
                this.bulle.Desactivate();
                this.bulle.transform.parent.gameObject.SetActive(false);
                this.pnjRoot.gameObject.SetActive(false);
                this.pnjExilImg.gameObject.SetActive(false);
                this.pnjMedaillon.gameObject.SetActive(false);
                this.pnjMedaillonMask.gameObject.SetActive(false);

                this.inscription.transform.parent.gameObject.SetActive(true);
                this.inscription.Show(this.speechLines, this.speechLineId, null, null, this.pnjRappelType);
                this.inscription.Activate();
                this.inscriptionMedaillon.gameObject.SetActive(true);
                this.inscriptionMedaillonMask.gameObject.SetActive(true);
            }
            // Conversation du PNJ
            else
            {
                // PNJ bubble: the 3D skin and its medallion show only for the PNJ rappel type,
                // otherwise the exil image is used; the mask shows in both cases.
                this.bulle.transform.parent.gameObject.SetActive(true);
                this.bulle.Show(this.speechLines, this.speechLineId, null, null, this.pnjRappelType);
                this.bulle.Activate();
                this.pnjRoot.gameObject.SetActive(this.pnjRappelType == JournalPnjRappelType.PNJ);
                this.pnjExilImg.gameObject.SetActive(this.pnjRappelType != JournalPnjRappelType.PNJ);
                // Example: a rappel type whose integer is 3 picks sprite 2; any value at or below
                // 1 picks 0, and values past the end pick the last sprite.
                this.pnjExilImg.sprite = this.pnjExilSprites[Mathf.Clamp((int)this.pnjRappelType - 1, 0, this.pnjExilSprites.Length - 1)];
                this.pnjMedaillon.gameObject.SetActive(this.pnjRappelType == JournalPnjRappelType.PNJ);
                this.pnjMedaillonMask.gameObject.SetActive(true);

                this.inscription.Hide();
                this.inscription.Desactivate();
                this.inscription.transform.parent.gameObject.SetActive(false);
                this.inscriptionMedaillon.gameObject.SetActive(false);
                this.inscriptionMedaillonMask.gameObject.SetActive(false);
            }
            this.pnjMedaillon.color = placeController.levelDefinition.GetPlaceColors(placeController.GetCurrentPlace()).pnjBackColor;
            // Rappel arrows only appear with two or more lines.
            if (this.speechLines == null || this.speechLines.Length <= 1)
            {
                this.prevRappel.Hide();
                this.nextRappel.Hide();
            }
            else
            {
                this.prevRappel.Show();
                this.nextRappel.Show();
            }

            // On force le zoom à sans
            this.zoomEnabled = this.zoomEffect.IsActive();
            // Zoom state is remembered before it is forced off, so the close branch can restore
            // it.
            this.zoomEffect.SetActive(false);

            // On lance l'animation
            state = JournalState.WAIT_OPEN_ANIMATION;
            this.defaultCamera.transform.position = this.journalZoneCamera.GetCameraPosition();
            this.defaultCamera.transform.rotation = this.journalZoneCamera.GetCameraRotation();
            this.defaultCamera.fieldOfView = this.journalZoneCamera.GetCameraFov();
            QualitySettings.shadowDistance = journalZoneCamera.GetShadowDistance();
            defaultCamera.cullingMask = this.journalCameraMask;
            // Fits the skybox to the screen aspect: at 1920x1080 the offset y is 0.5 × (1 − 1.778)
            // ≈ −0.389 and the scale y is 1080/1920 = 0.5625.
            this.colorEffect.skyboxOffset = new Vector2(0f, 0.5f * (1.0f - (float)Screen.width / Screen.height));
            // must be inversed !
            this.colorEffect.skyboxScale = new Vector2(1f, (float)Screen.height / Screen.width);

            // The screenshooter keeps running while open and is stopped in the close branch, where
            // the place's edge material also comes back.
            gameController.GetCameraController().GetJournalScreenShooter().StartScreenShot();
            gameController.GetCameraController().GetEdgeDetectEffect().SetEdgeDetectMaterial(edgeJournal);

            // Terminal mode is saved and switched off for the journal, then restored on close.
            this.wasOnTerminal = this.colorEffect.IsTerminal();
            this.colorEffect.SetTerminal(false);

            // Reset sloting
            this.slotToValid.Clear();
            // Slot validations still queued and the valid halo from an earlier opening are
            // cleared.
            this.keyValidHalo.gameObject.SetActive(false);

            // On attends la fin de l'anim
            this.waitAnimation = true;
            // Only waitAnimation stays set; the rune and validation flags start clear for the new
            // opening.
            this.waitRuneAnimation = false;
            this.waitValidAnimation = false;
        }

        // Attente du screenshooter
        else if (state == JournalState.WAIT)
        {
            // Counts down from the 2 set by TryOpen; at 0 the screenshot is requested, and
            // SetScreenShot later moves the state to NEED_OPEN.
            this.nbWaitFrame -= 1;
            if (this.nbWaitFrame <= 0)
            {
                state = JournalState.NEED_SCREENSHOT;
                gameController.GetCameraController().GetJournalScreenShooter().LaunchScreenShot();
            }
        }

        // End animation
        if (!this.waitAnimation)
        {
            // Once the open animation ends: slot boxes refresh, UpdateNewKeys may start a new rune
            // key animation, the tutorial resumes and the journal is saved.
            if (state == JournalState.WAIT_OPEN_ANIMATION)
            {
                // On ouvre maintenant que l'anim est fini
                state = JournalState.OPENED;
                this.GetJournalLanguageUI(this.targetLanguage).UpdateSlotBoxes();
                this.waitAnimation = false;
                this.needRefreshAchivements = false;

                this.UpdateNewKeys();

                gameController.GetUIController().tutorialUI.Resume(this);
                gameController.GetPlaceController().GetGameSave().TrySaveJournal();
            }
            else if (state == JournalState.WAIT_CLOSE_ANIMATION)
            {
                // On ne peut fermer la pause plus avant histoire d'être sur qu'on est pas passage dans le screenshoot
                gameController.GetPauseController().ExitPause();
                // Teardown mirrors the NEED_OPEN setup: canvases, zoom, buttons, skin, camera,
                // shadows and culling mask go back to their values from before opening.
                this.gameObject.SetActive(false);
                gameController.GetInputsController().ExitAllUI();
                gameController.GetUIController().EnableCanevas(true);
                this.zoomEffect.SetActive(this.zoomEnabled);

                state = JournalState.CLOSED;
                this.closeButton.ForceExit();
                this.quitButton.ForceExit();
                this.prevPage.ForceExit();
                this.nextPage.ForceExit();
                this.prevRappel.ForceExit();
                this.nextRappel.ForceExit();
                if (this.currentSkin != null)
                    this.currentSkin.Hide4Journal();
                this.defaultCamera.transform.position = this.previousPosition;
                this.defaultCamera.transform.rotation = this.previousRotation;
                this.defaultCamera.fieldOfView = this.previousFov;
                QualitySettings.shadowDistance = previousShadowDistance;
                defaultCamera.cullingMask = this.sceneCameraMask;

                Place currentPlace = GameController.GetInstance().GetPlaceController().GetCurrentPlace();
                // Skybox values come from the current place rather than saved ones, because the
                // opening branch overwrote them.
                this.colorEffect.skyboxOffset = currentPlace.skyboxOffset;
                this.colorEffect.skyboxScale = currentPlace.skyboxScale;
                this.colorEffect.skyboxTexture = currentPlace.GetSkybox();
                gameController.GetCameraController().GetJournalScreenShooter().StopScreenShot();
                gameController.GetCameraController().GetEdgeDetectEffect().SetEdgeDetectMaterial(currentPlace.edgeDetectMaterial);

                this.colorEffect.SetTerminal(this.wasOnTerminal);

                this.waitAnimation = false;
            }
        }

        // Select interactivité
        InteractiveCursorType overCursorType;
        OverableInteractive overInteractive;
        ItemReceiver itemReceiver;
        // Hover search runs in every state, so a hovered interactive gets OnOver even during
        // animations.
        inputsController.SearchNewSpot(Vector3.zero, out overCursorType, out overInteractive, out itemReceiver);
        if (overInteractive != null)
        {
            overInteractive.OnOver();
        }

        // Autres pauseportes
        if (state == JournalState.OPENED)
        {
            // While open, the cursor's second argument is true whenever an animation flag or the
            // main menu animation is active, and clicks are checked only when no journal or
            // feedback animation runs.
            OverableUI overUI = inputsController.GetOverUI();
            bool tutoButtonAnim = gameController.GetUIController().mainMenu.IsOnAnimation();
            if (overUI == null)
            {
                inputsController.SetCursor(InteractiveCursorType.MOVE, this.waitRuneAnimation || this.waitAnimation || this.waitValidAnimation | tutoButtonAnim);
            }
            else
            {
                inputsController.SetCursor(overCursorType, this.waitRuneAnimation || this.waitAnimation || this.waitValidAnimation || this.feedBack.IsOnAnimation() | tutoButtonAnim);
                if (!this.waitRuneAnimation && !this.waitAnimation && !this.waitValidAnimation && !this.feedBack.IsOnAnimation())
                    overUI.CheckClick();
            }
            // Tutorial updates are held back during the three journal animations.
            if (!this.waitAnimation && !this.waitRuneAnimation && !this.waitValidAnimation)
                gameController.GetUIController().tutorialUI.Loop(this);
        }
        else
        {
            // Outside OPENED the cursor's second argument is always true.
            if (inputsController.GetOverUI() == null)
                inputsController.SetCursor(InteractiveCursorType.MOVE, true);
            else
                inputsController.SetCursor(overCursorType, true);
        }

        // Boutons du journal
        this.closeButton.Loop();
        this.quitButton.Loop();
        this.prevPage.Loop();
        this.nextPage.Loop();
        this.prevRappel.Loop();
        this.nextRappel.Loop();

        // Pad hints appear only with several languages and a non-keyboard controller; NINTENDO and
        // SWITCH share one hint.
        this.ongletPadXbox.gameObject.SetActive(isTrilingual && controllerType == InputsController.ControllerType.XBOX);
        this.ongletPadPS.gameObject.SetActive(isTrilingual && controllerType == InputsController.ControllerType.PS);
        this.ongletPadSwitch.gameObject.SetActive(isTrilingual && (controllerType == InputsController.ControllerType.NINTENDO || controllerType == InputsController.ControllerType.SWITCH));
        this.ongletPadNext.SetActive(isTrilingual && controllerType != InputsController.ControllerType.KEYBOARD);
        if (controllerType == InputsController.ControllerType.KEYBOARD)
        {
            this.ongletPadPrev.SetActive(false);
            this.bulleTips.gameObject.SetActive(false);
            this.inscriptionTips.gameObject.SetActive(false);
            this.ongletPadPrevMask.SetActive(false);
            this.ongletPadNextMask.SetActive(false);
        }
        else
        {
            this.ongletPadPrev.SetActive(isTrilingual);
            this.bulleTips.gameObject.SetActive(true);
            this.bulleTips.sprite = this.bulleTipsSprites[(int)controllerType];
            this.inscriptionTips.gameObject.SetActive(true);
            this.inscriptionTips.sprite = this.bulleTipsSprites[(int)controllerType];
            // A mask covers the prev or next hint when no known language lies in that direction.
            this.ongletPadPrevMask.SetActive(!this.HasPrevOnglet());
            this.ongletPadNextMask.SetActive(!this.HasNextOnglet());
        }

        // Récup de la rune courante
        if (inputsController.IsDragging())
        {
            // Pad tips: while dragging (true, false, false); with no rune, or one undiscovered or
            // validated, all false; otherwise the second is true, the third tells whether the rune
            // is ASSIGNATED, and the first is true only when a current page exists and is not
            // valid.
            this.journalPadTips.Loop(true, false, false);
        }
        else
        {
            JournalLanguageUI journalLangUI = this.GetJournalLanguageUI(this.GetLanguage());
            RuneData runeData = journalLangUI.GetCurrentRune();
            if (runeData == null || runeData.GetState() == RuneStateData.UNDISCOVERED || runeData.GetState() == RuneStateData.VALIDATED)
            {
                this.journalPadTips.Loop(false, false, false);
            }
            else
            {
                JournalLanguageUI.JournalPage currentPage = journalLangUI.GetCurrentPage();
                if (currentPage == null)
                {
                    this.journalPadTips.Loop(false, true, runeData.GetState() == RuneStateData.ASSIGNATED);
                }
                else
                {
                    this.journalPadTips.Loop(!currentPage.IsValid(), true, runeData.GetState() == RuneStateData.ASSIGNATED);
                }
            }
        }

        // Local loop
        this.GetJournalLanguageUI(this.targetLanguage).Loop();
        // Every pooled slot box loops, whether shown or hidden.
        foreach(var journalSlotBox in this.pageSlotBoxes)
            journalSlotBox.Loop();
    }

    public bool IsClosed()
    {
        return state == JournalState.CLOSED;
    }

    /// <summary>
    /// True until the screenshot has been delivered; SetScreenShot's switch to NEED_OPEN turns it
    /// false.
    /// </summary>
    public bool BeforeScreenshot()
    {
        return state == JournalState.CLOSED || state == JournalState.WAIT || state == JournalState.NEED_SCREENSHOT;
    }

    public bool IsOpened()
    {
        return state == JournalState.OPENED;
    }

    /// <summary>
    /// True only for WAIT_OPEN_ANIMATION, OPENED and WAIT_CLOSE_ANIMATION; the calls before the
    /// screenshot and NEED_OPEN count as not paused even though TryOpen has already entered the
    /// pause.
    /// </summary>
    public bool OnPause()
    {
        return state != JournalState.CLOSED && state != JournalState.NEED_OPEN && state != JournalState.NEED_SCREENSHOT && state != JournalState.WAIT;
    }

    /// <summary>
    /// Uses the captured texture as the inscription medallion and advances to NEED_OPEN. The x
    /// scale follows the aspect, for example 1920/1080 ≈ 1.778, and a y of −1 flips the image
    /// vertically.
    /// </summary>
    public void SetScreenShot(RenderTexture newScreenShot)
    {
        this.inscriptionMedaillon.texture = newScreenShot;
        this.inscriptionMedaillon.rectTransform.localScale = new Vector3((float)Screen.width / Screen.height, -1f, 1f);
        this.state = JournalState.NEED_OPEN;
    }

    /// <summary>
    /// Clears only waitAnimation; Loop completes the pending open or close on its next call.
    /// </summary>
    public void EndAnimation()
    {
        this.waitAnimation = false;
    }

    public bool WaitValidAnimation()
    {
        return this.waitValidAnimation;
    }

    /// <summary>
    /// Clears waitAnimation, so the journal is not blocked while the language validation popup is
    /// shown.
    /// </summary>
    public void DisplayLanguagePopup(LanguageType languageType)
    {
        this.waitAnimation = false;
        GameController.GetInstance().uiController.languageValidationUI.ShowLangugage(languageType);
    }

    /// <summary>
    /// Returns false and changes nothing when the language is already selected or still unknown.
    /// Otherwise it closes the old view's pages, carries its browser bulle id over, updates all
    /// five views and the new pages, and starts the change animation under waitRuneAnimation.
    /// </summary>
    public bool SelectOnglet(LanguageType newLanguage)
    {
        GameController gameController = GameController.GetInstance();
        if (this.targetLanguage != newLanguage && gameController.GetLanguageController().GetLanguageData(newLanguage).GetState() != LanguageData.LanguageDataState.UNKNOW)
        {
            JournalLanguageUI previousJournalLangUI = GetJournalLanguageUI(this.targetLanguage);
            JournalLanguageUI journalLangUI = GetJournalLanguageUI(newLanguage);
            gameController.PlayGlobalSound("Play_generic_valid", false);

            // Fermeture des bulles de l'ancien onglet
            previousJournalLangUI.ClosePages();

            // Tracé des icones correspondant aux nouveaux onglets sélectionnés
            this.targetLanguage = newLanguage;
            journalLangUI.SetBrowserBulleId(previousJournalLangUI.GetBrowserBulleId());
            this.devotLanguage.SelectOnglet(this.targetLanguage);
            this.guerrierLanguage.SelectOnglet(this.targetLanguage);
            this.bardeLanguage.SelectOnglet(this.targetLanguage);
            this.alchimisteLanguage.SelectOnglet(this.targetLanguage);
            this.reclusLanguage.SelectOnglet(this.targetLanguage);

            // Mise à jour du contenu de l'onglet
            journalLangUI.UpdatePages();

            // On joue l'anim
            this.ResetTriggers();
            this.globalAnimator.SetTrigger(CHANGE_ONGLET);
            this.waitRuneAnimation = true;

            // On enlève le tuto sur les journaux
            gameController.GetUIController().tutorialUI.Hide();

            return true;
        }

        return false;
    }

    /// <summary>
    /// All five views receive the current language, not only the selected one.
    /// </summary>
    public void UpdateRunes()
    {
        this.devotLanguage.UpdateRunes(this.targetLanguage);
        this.guerrierLanguage.UpdateRunes(this.targetLanguage);
        this.bardeLanguage.UpdateRunes(this.targetLanguage);
        this.alchimisteLanguage.UpdateRunes(this.targetLanguage);
        this.reclusLanguage.UpdateRunes(this.targetLanguage);
    }

    private void ResetTriggers()
    {
        this.globalAnimator.ResetTrigger(CLOSE_JOURNAL);
        this.globalAnimator.ResetTrigger(CHANGE_ONGLET);
    }

    /// <summary>
    /// Any value other than the first four cases maps to the reclus view.
    /// </summary>
    public JournalLanguageUI GetJournalLanguageUI(LanguageType searchLanguage)
    {
        switch (searchLanguage)
        {
            case LanguageType.DEVOTS:
                return this.devotLanguage;
            case LanguageType.GUERRIERS:
                return this.guerrierLanguage;
            case LanguageType.BARDES:
                return this.bardeLanguage;
            case LanguageType.ALCHIMISTES:
                return this.alchimisteLanguage;
            default:
                return this.reclusLanguage;
        }
    }

    // TRUE si on peut lancer l'animation
    public bool TryLaunchOngletValidation()
    {
        // Casts 0 to 4 to LanguageType and stops at the first view whose ValidOnglet returns true,
        // so at most one validation starts per call and waitAnimation then holds the journal.
        for (int i = 0; i < 5; ++i)
        {
            if (this.GetJournalLanguageUI((LanguageType)i).ValidOnglet())
            {
                this.waitAnimation = true;
                return true;
            }
        }
        return false;
    }

    public LanguageType GetLanguage()
    {
        return this.targetLanguage;
    }

    /// <summary>
    /// Handles at most one new key per call: the first new key gets its rune and sets
    /// waitRuneAnimation. Only a call that finds no new key tries to validate the current page, so
    /// with two new keys the validation attempt waits until the third call.
    /// </summary>
    public void UpdateNewKeys()
    {
        this.waitRuneAnimation = false;
        foreach (var key in GetJournalLanguageUI(this.targetLanguage).GetKeys())
        {
            if (key.IsNew())
            {
                key.AddRune();
                this.waitRuneAnimation = true;
                break;
            }
        }

        if (!this.waitRuneAnimation)
            this.GetJournalLanguageUI(this.targetLanguage).TryValidPage();
    }

    /// <summary>
    /// The tutorial is hidden only when the view actually turned the page, and that result is
    /// passed on.
    /// </summary>
    public bool TurnPagePrev()
    {
        if (this.GetJournalLanguageUI(this.targetLanguage).PrevPage())
        {
            GameController.GetInstance().GetUIController().tutorialUI.Hide();
            return true;
        }
        return false;
    }

    public bool TurnPageNext()
    {
        if (this.GetJournalLanguageUI(this.targetLanguage).NextPage())
        {
            GameController.GetInstance().GetUIController().tutorialUI.Hide();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The index may leave the valid range here; RefreshRappel clamps it back.
    /// </summary>
    public void TurnRappelPrev()
    {
        this.speechLineId -= 1;
        this.RefreshRappel();
    }

    /// <summary>
    /// With no lines both checks are false, since speechLineId and speechLineMax are both 0.
    /// </summary>
    public bool CanTurnRappelPrev()
    {
        return (this.speechLineId > 0);
    }

    public bool CanTurnRappelNext()
    {
        return (this.speechLineId < this.speechLineMax);
    }

    public void TurnRappelNext()
    {
        this.speechLineId += 1;
        this.RefreshRappel();
    }

    /// <summary>
    /// Redraws whichever of bulle or inscription is active; with speechLineMax 3, an index of 4
    /// becomes 3. If neither is active, only the index changes.
    /// </summary>
    private void RefreshRappel()
    {
        this.speechLineId = Mathf.Clamp(this.speechLineId, 0, this.speechLineMax);
        if (this.bulle.gameObject.activeSelf)
        {
            this.bulle.Show(this.speechLines, this.speechLineId, null, null, this.pnjRappelType);
            this.bulle.Activate();
        }
        else if (this.inscription.gameObject.activeSelf)
        {
            this.inscription.Show(this.speechLines, this.speechLineId, null, null, this.pnjRappelType);
            this.inscription.Activate();
        }
    }

    /// <summary>
    /// Looks for a known language at any lower value, not just the adjacent one; at value 0 the
    /// loop does not run and the result is false.
    /// </summary>
    public bool HasPrevOnglet()
    {
        LanguageController languageController = GameController.GetInstance().GetLanguageController();
        for (int i = (int)this.targetLanguage - 1; i >= 0; i--)
        {
            if (languageController.GetLanguageData((LanguageType)i).GetState() != LanguageData.LanguageDataState.UNKNOW)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks every value above the current one up to 4; at 4 the loop does not run.
    /// </summary>
    public bool HasNextOnglet()
    {
        LanguageController languageController = GameController.GetInstance().GetLanguageController();
        for (int i = (int)this.targetLanguage + 1; i < 5; i++)
        {
            if (languageController.GetLanguageData((LanguageType)i).GetState() != LanguageData.LanguageDataState.UNKNOW)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The page is selected even when SelectOnglet returns false because that language is already
    /// shown or unknown.
    /// </summary>
    public void SelectPage(LanguageType languageType, int pageId)
    {
        this.SelectOnglet(languageType);
        this.GetJournalLanguageUI(languageType).SelectPage(pageId);
    }

    /// <summary>
    /// Grows the pool by cloning the template under the same parent, then shows one box per slot
    /// and hides the rest. Example: with one pooled box and three slots, two clones are added and
    /// all three are shown; with three boxes and one slot, boxes 2 and 3 are hidden.
    /// </summary>
    public void ShowSlotBoxes(JournalSlotUI[] pageSlots)
    {
        while (pageSlots.Length > this.pageSlotBoxes.Count)
            this.pageSlotBoxes.Add(Instantiate(this.pageSlotBoxTemplate, this.pageSlotBoxTemplate.transform.parent));

        int i = 0;
        foreach (JournalSlotBoxUI pageSlotBox in this.pageSlotBoxes)
        {
            if (i < pageSlots.Length)
                pageSlotBox.Show(pageSlots[i]);
            else
                pageSlotBox.Hide();
            i++;
        }
    }

    /// <summary>
    /// Boxes stay in the pool; they are only hidden.
    /// </summary>
    public void HideSlotBoxes()
    {
        foreach (JournalSlotBoxUI pageSlotBox in this.pageSlotBoxes)
            pageSlotBox.Hide();
    }
    
    /// <summary>
    /// Queues the slots in the given order, sets waitValidAnimation and starts the chain with the
    /// first slot.
    /// </summary>
    public void ValidPage(JournalSlotUI[] slots)
    {
        foreach(var slot in slots)
            this.slotToValid.Enqueue(slot);
        this.waitValidAnimation = true;

        GameController.GetInstance().GetUIController().tutorialUI.OnPageValid();
        this.ValidNextSlot(null);
    }

    /// <summary>
    /// Takes one slot per call. A slot whose Valid returns true plays the sounds and ends the call,
    /// leaving the rest for a later call; one that does not moves straight on to the next. Once the
    /// queue is empty the journal is saved, the flag is cleared, tattoos are checked and
    /// achievements are refreshed if any slot validated or the platform allows a retry.
    /// </summary>
    public void ValidNextSlot(RuneData previousSlotData)
    {
        GameController gameController = GameController.GetInstance();

        // This branch also runs when ValidPage receives an empty array.
        if (this.slotToValid.Count == 0)
        {
            gameController.GetPlaceController().GetGameSave().TrySaveJournal();
            this.waitValidAnimation = false;
            gameController.GetPlayerController().tatoo.TrySetNeedUpgradeTatoos();
            if (this.needRefreshAchivements || gameController.GetPlateformController().CanRetryUnlockAchievements())
                gameController.GetLanguageController().RefreshAchievements(false);
            this.needRefreshAchivements = false;
            return;
        }

        // Example: with queue [A, B] where only B validates, this call dequeues A, recurses,
        // dequeues B and stops; the next call finds the queue empty and finishes.
        JournalSlotUI slot = this.slotToValid.Dequeue();
        if (slot.Valid())
        {
            // With a pad, the page browser is moved onto the box that shows this slot.
            if (gameController.GetInputsController().GetControllerType() != InputsController.ControllerType.KEYBOARD)
            {
                // select slot
                foreach (var slotBox in this.pageSlotBoxes)
                {
                    // Boxes are matched to the slot by instance ID.
                    if (slotBox.GetSlotUI() != null && slotBox.GetSlotUI().GetInstanceID() == slot.GetInstanceID())
                    {
                        gameController.GetUIController().toolTipUI.gameObject.SetActive(false);
                        gameController.SkipNextSoundOver();
                        this.TryInitPageBrowser();
                        this.onPageBrowser = true;
                        this.pageBrowser.SelectSlot(slotBox);
                        break;
                    }
                }
            }

            gameController.PlayGlobalSound("Play_runes_glow", false);
            gameController.PlayGlobalSound("Play_runes_valid", false);
            this.needRefreshAchivements = true;
        }
        else
        {
            this.ValidNextSlot(slot.GetRuneData());
        }
    }

    /// <summary>
    /// Puts back the scene culling mask captured in Init.
    /// </summary>
    public void ClearJournal()
    {
        this.defaultCamera.cullingMask = this.sceneCameraMask;
    }

    /* Browser */
    public bool IsOnLinkedPage()
    {
        return this.GetJournalLanguageUI(this.targetLanguage).IsOnLinkedPage();
    }

    /// <summary>
    /// True if any of the five views has found a linked page, not only the current one.
    /// </summary>
    public bool HasFoundLinkedPage()
    {
        return this.devotLanguage.HasFoundLinkedPage() ||
            this.guerrierLanguage.HasFoundLinkedPage() ||
            this.bardeLanguage.HasFoundLinkedPage() ||
            this.alchimisteLanguage.HasFoundLinkedPage() ||
            this.reclusLanguage.HasFoundLinkedPage();
    }

    /// <summary>
    /// Returns null during the open, close or rune animations and while the language popup is open.
    /// The page browser is kept only while onPageBrowser is set and the page is valid, linked or
    /// being validated; otherwise onPageBrowser is cleared and the view's browser 0 is returned.
    /// </summary>
    public AbstractUIBrowser GetBrowser()
    {
        if (this.waitAnimation || this.waitRuneAnimation || GameController.GetInstance().GetUIController().languageValidationUI.IsOpen())
            return null;

        JournalLanguageUI currentLangUI = this.GetJournalLanguageUI(this.GetLanguage());

        if (this.onPageBrowser && (currentLangUI.IsOnValidPage() || currentLangUI.IsOnLinkedPage() || this.waitValidAnimation))
        {
            this.TryInitPageBrowser();
            return this.pageBrowser;
        }

        this.onPageBrowser = false;

        return currentLangUI.GetBrowser(0);
    }

    /// <summary>
    /// Built once, on first use, from the browsables, language and page id of that moment, then
    /// reused; −10 is the id GetBrowserId also reports for it.
    /// </summary>
    private void TryInitPageBrowser()
    {
        if (this.pageBrowser == null)
            this.pageBrowser = new UIPageBrowser(-10, this.GetJournalPageBrowsables(), this.GetLanguage(), this.GetJournalLanguageUI(this.GetLanguage()).GetCurrentPageId());
    }

    /// <summary>
    /// Follows the same choices as GetBrowser: the journal's own instance ID while blocked, −10 for
    /// the page browser, otherwise the current view's instance ID; like GetBrowser it can clear
    /// onPageBrowser.
    /// </summary>
    public int GetBrowserId()
    {
        if (this.waitAnimation || this.waitRuneAnimation || GameController.GetInstance().GetUIController().languageValidationUI.IsOpen())
            return this.GetInstanceID();

        JournalLanguageUI currentLangUI = this.GetJournalLanguageUI(this.GetLanguage());

        if (this.onPageBrowser && (currentLangUI.IsOnValidPage() || currentLangUI.IsOnLinkedPage() || this.waitValidAnimation))
            return -10;
        
        this.onPageBrowser = false;

        return currentLangUI.GetInstanceID();
    }

    /// <summary>
    /// Unlike GetBrowser it also returns null during page validation, and it returns null without a
    /// current page or without any active, unvalidated slot box.
    /// </summary>
    public AbstractDragBrowser GetPageSlotBrowser(DragableUI dragableUI)
    {
        // skip if current page has 0 slots
        if (this.waitAnimation || this.waitRuneAnimation || this.waitValidAnimation || GameController.GetInstance().GetUIController().languageValidationUI.IsOpen())
            return null;
        
        JournalLanguageUI currentJournalUI = this.GetJournalLanguageUI(this.targetLanguage);
        if (currentJournalUI.GetCurrentPage() == null)
            return null;

        JournalSlotBoxUI[] allSlots = this.GetTargetJournalSlotBoxUI();
        if (allSlots == null)
            return null;

        return new JournalSlotBrowser(dragableUI, allSlots, this.GetLanguage());
    }

    /// <summary>
    /// Collects boxes showing an active slot that is not yet validated, and returns null instead of
    /// an empty array.
    /// </summary>
    public JournalSlotBoxUI[] GetTargetJournalSlotBoxUI()
    {
        List<JournalSlotBoxUI> relatedSlots = new List<JournalSlotBoxUI>();
        foreach (JournalSlotBoxUI otherSlotUI in this.pageSlotBoxes)
        {
            if (otherSlotUI.GetSlotUI() != null && otherSlotUI.GetSlotUI().isActiveAndEnabled && !otherSlotUI.IsValidated())
                relatedSlots.Add(otherSlotUI);
        }

        if (relatedSlots.Count == 0)
            return null;

        return relatedSlots.ToArray();
    }

    /// <summary>
    /// Prefers boxes whose active slot is valid; only when there are none does it use the current
    /// page's runes, and it returns null if both give nothing.
    /// </summary>
    public JournalPageBrowsable[] GetJournalPageBrowsables()
    {
        List<JournalPageBrowsable> browsables = new List<JournalPageBrowsable>();
        JournalLanguageUI journalLanguageUI = this.GetJournalLanguageUI(this.GetLanguage());
        JournalLanguageUI.JournalPage currentPage = journalLanguageUI.GetCurrentPage();
        foreach (JournalSlotBoxUI otherSlotBoxUI in this.pageSlotBoxes)
        {
            if (otherSlotBoxUI.GetSlotUI() != null && otherSlotBoxUI.GetSlotUI().isActiveAndEnabled && otherSlotBoxUI.GetSlotUI().IsValid())
                browsables.Add(otherSlotBoxUI);
        }

        if(currentPage != null && browsables.Count == 0)
            browsables.AddRange(currentPage.GetPageRunes());

        if (browsables.Count == 0)
            return null;

        return browsables.ToArray();
    }

    /// <summary>
    /// Yields at most one item, the bubble's trad before the inscription's, matching GetBulleTrad.
    /// </summary>
    public IEnumerator<BulleTradUI> GetEnumerator()
    {
        if (this.bulle.gameObject.activeSelf)
            yield return this.bulle.trad;
        else if (this.inscription.gameObject.activeSelf)
            yield return this.inscription.trad;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Returns the journal itself, so each iteration runs GetEnumerator again against the current
    /// active bubble.
    /// </summary>
    public IEnumerable<BulleTradUI> GetBulles()
    {
        return this;
    }

    /// <summary>
    /// Toggles pad navigation between the page browser and the view's browser; turning it on is
    /// undone when no page browsables exist, so the result is the mode actually in effect.
    /// </summary>
    public bool TrySwapBrowser()
    {
        this.onPageBrowser = !this.onPageBrowser;
        if (this.onPageBrowser)
        {
            JournalPageBrowsable[] browsables = this.GetJournalPageBrowsables();
            this.onPageBrowser = (browsables != null && browsables.Length > 0);
        }
        return this.onPageBrowser;
    }

    /// <summary>
    /// Same order as the enumerator: bubble first, then inscription, else null.
    /// </summary>
    public BulleTradUI GetBulleTrad()
    {
        if (this.bulle.gameObject.activeSelf)
            return this.bulle.trad;
        else if (this.inscription.gameObject.activeSelf)
            return this.inscription.trad;
        return null;
    }

    /// <summary>
    /// While not closed, forwards the late update and the resolution flag to both bubbles, active
    /// or not.
    /// </summary>
    public void LateLoop(bool hasResolutionChanged)
    {
        if(!this.IsClosed())
        {
            this.inscription.LateLoop(hasResolutionChanged);
            this.bulle.LateLoop(hasResolutionChanged);
        }
    }
}
