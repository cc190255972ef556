/*
 * Sets up and updates the game's screen UI from one MonoBehaviour. Init must run first: orig_Init
 * stores the terminal and visiocode views, hides the overlays and builds the speech and detection
 * lists that the lookup and unassign methods read. Loop and LateLoop each run a fixed pass over
 * the components and then update the keyboard and toast, skipping either one while it is null.
 * Speech and detection widgets are pooled: a free widget is reused, and a clone of the template is
 * made only when every widget is assigned.
 */
using System;
using System.Collections.Generic;
using COSML.Components.Keyboard;
using COSML.Components.Toast;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
	public void Init(Journal journal, TerminalUI newTerminalUI, VisiocodeUI newVisiocodeUI, bool startOnMainMenu)
	{
		// The base setup has to run first, because it assigns terminalUI and visiocodeUI and
		// creates both pools. The keyboard and toast are internal fields that may be null, so each
		// one is initialized only when it is set.
		this.orig_Init(journal, newTerminalUI, newVisiocodeUI, startOnMainMenu);
		UIKeyboard uikeyboard = this.keyboard;
		if (uikeyboard != null)
		{
			uikeyboard.Init();
		}
		UIToast uitoast = this.toast;
		if (uitoast != null)
		{
			uitoast.Init();
		}
	}

	/// <summary>
	/// Puts the global canvas above the in-game canvas. This reverses the order that orig_Init sets
	/// when startOnMainMenu is true.
	/// </summary>
	public void ChangeCanevasOrder()
	{
		this.inGameCanevas.sortingOrder = 0;
		this.globalCanevas.sortingOrder = 1;
	}

	public void Loop(bool inPause)
	{
		// The keyboard and toast update after the base pass, whatever the value of inPause.
		this.orig_Loop(inPause);
		UIKeyboard uikeyboard = this.keyboard;
		if (uikeyboard != null)
		{
			uikeyboard.Loop();
		}
		UIToast uitoast = this.toast;
		if (uitoast == null)
		{
			return;
		}
		uitoast.Loop();
	}

	public void LateLoop(bool hasResolutionChanged)
	{
		// Uses the same order as Loop, with the base late pass first. The keyboard and toast do
		// not receive hasResolutionChanged.
		this.orig_LateLoop(hasResolutionChanged);
		UIKeyboard uikeyboard = this.keyboard;
		if (uikeyboard != null)
		{
			uikeyboard.LateLoop();
		}
		UIToast uitoast = this.toast;
		if (uitoast == null)
		{
			return;
		}
		uitoast.LateLoop();
	}

	public void EnableCanevas(bool enableCanevas)
	{
		// Only the in-game canvas is toggled here.
		this.inGameCanevas.enabled = enableCanevas;
	}

	public SpeechUI GetAvailableSpeechUI(HumanoidMove humanoid)
	{
		SpeechUI speechUI = null;
		// Returns the first unassigned widget in list order. The template is element zero, so it
		// is the first widget to be reused.
		foreach (SpeechUI speechUI2 in this.speechUIs)
		{
			if (!speechUI2.IsAssigned())
			{
				speechUI = speechUI2;
				break;
			}
		}
		// When every widget is busy, the template is cloned under the same parent. The pool grows
		// by one each time and is never shrunk here.
		if (speechUI == null)
		{
			speechUI = UnityEngine.Object.Instantiate<SpeechUI>(this.speechUITemplate, this.speechUITemplate.transform.parent);
			speechUI.Init();
			this.speechUIs.Add(speechUI);
		}
		speechUI.Assign(humanoid);
		return speechUI;
	}

	public List<SpeechUI> GetSpeechsUI()
	{
		// Returns the live pool, not a copy, so any change a caller makes alters the pool itself.
		return this.speechUIs;
	}

	public DetectionUI GetAvailableDetectionUI(PNJ pnj)
	{
		DetectionUI detectionUI = null;
		// Uses the same first-fit pooling as the speech widgets, bound to a PNJ.
		foreach (DetectionUI detectionUI2 in this.detectionUIs)
		{
			if (!detectionUI2.IsAssigned())
			{
				detectionUI = detectionUI2;
				break;
			}
		}
		if (detectionUI == null)
		{
			detectionUI = UnityEngine.Object.Instantiate<DetectionUI>(this.detectionUITemplate, this.detectionUITemplate.transform.parent);
			detectionUI.Init();
			this.detectionUIs.Add(detectionUI);
		}
		detectionUI.Assign(pnj);
		return detectionUI;
	}

	public void UnAssignUIs()
	{
		// Frees and hides every pooled widget but keeps it in its list, so later requests reuse it
		// and the pools keep their size.
		foreach (SpeechUI speechUI in this.speechUIs)
		{
			speechUI.UnAssign();
			speechUI.gameObject.SetActive(false);
		}
		foreach (DetectionUI detectionUI in this.detectionUIs)
		{
			detectionUI.UnAssign();
			detectionUI.gameObject.SetActive(false);
		}
	}

	public List<DetectionUI> GetDetectionUIs()
	{
		return this.detectionUIs;
	}

	public static void ChangeAlpha(Image img, float a)
	{
		// Keeps the RGB values and replaces only the alpha. For example, (1, 0.5, 0, 1) with a =
		// 0.25 becomes (1, 0.5, 0, 0.25). Color is a struct, so the whole value must be written
		// back.
		img.color = new Color(img.color.r, img.color.g, img.color.b, a);
	}

	public static void ChangeAlpha(Text text, float a)
	{
		text.color = new Color(text.color.r, text.color.g, text.color.b, a);
	}

	public TerminalUI GetTerminalUI()
	{
		return this.terminalUI;
	}

	public VisiocodeUI GetVisiocodeUI()
	{
		return this.visiocodeUI;
	}

	public void LaunchCredits()
	{
		this.creditsUI.StartCredits();
		this.credits.gameObject.SetActive(true);
	}

	public void HideInGameTutorials()
	{
		foreach (TutorialElementUI tutorialElementUI in this.ingameTutorials)
		{
			tutorialElementUI.gameObject.SetActive(false);
		}
	}

	public void orig_Init(Journal journal, TerminalUI newTerminalUI, VisiocodeUI newVisiocodeUI, bool startOnMainMenu)
	{
		// The language option and the platform type are read once and passed to each in-game
		// tutorial.
		AbstractPlateform plateformController = GameController.GetInstance().GetPlateformController();
		I18nType i18n = plateformController.GetOptions().i18n;
		this.cutoffUI.Init();
		this.toolTipUI.Init();
		this.cinematicUI.Init();
		this.journalOpenUI.Init();
		this.closeZoomUI.Init();
		this.detectionHaloUI.Init();
		this.soundUI.Init();
		this.annotationUI.Init();
		this.languageValidationUI.Init();
		this.tutorialUI.Init();
		this.statUI.Init();
		this.loadUI.Init();
		this.unpluggedUI.Init();
		this.mainMenu.Init();
		this.inventoryUI.Init();
		// The terminal and visiocode views come from the caller, not from serialized fields. Init
		// is called on them at once, so they must not be null.
		this.terminalUI = newTerminalUI;
		this.terminalUI.Init();
		this.visiocodeUI = newVisiocodeUI;
		this.visiocodeUI.Init();
		this.radarUI.Init();
		this.inventoryPulse.Init();
		foreach (TutorialElementUI tutorialElementUI in this.ingameTutorials)
		{
			tutorialElementUI.Init(i18n, plateformController.GetI18nPlateformType());
			tutorialElementUI.gameObject.SetActive(false);
		}
		this.terminalKeyboardsUI.Init(journal);
		this.terminalBandes.gameObject.SetActive(false);
		this.visiocodeBandes.gameObject.SetActive(false);
		this.creditsUI.Init();
		this.credits.gameObject.SetActive(false);
		this.endText.gameObject.SetActive(false);
		this.introTextAnimator.gameObject.SetActive(false);
		// Both pools are rebuilt from scratch, each starting with its template. Any clones made
		// before a repeated Init drop out of the lists.
		this.speechUIs = new List<SpeechUI>();
		this.speechUIs.Add(this.speechUITemplate);
		this.speechUITemplate.Init();
		this.detectionUIs = new List<DetectionUI>();
		this.detectionUIs.Add(this.detectionUITemplate);
		this.detectionUITemplate.Init();
		this.inGameCanevas.enabled = true;
		// On a main-menu start, the in-game canvas draws above the global one. ChangeCanevasOrder
		// swaps them back.
		if (startOnMainMenu)
		{
			this.inGameCanevas.sortingOrder = 1;
			this.globalCanevas.sortingOrder = 0;
		}
	}

	public void orig_Loop(bool inPause)
	{
		if (inPause)
		{
			this.toolTipUI.Loop();
			this.statUI.Loop();
			this.unpluggedUI.Loop();
			this.mainMenu.Loop();
			this.annotationUI.Loop();
			this.languageValidationUI.Loop();
			// While paused, the inventory pulse updates only if the inventory is open and the main
			// menu is neither open nor animating.
			if (!GameController.GetInstance().GetInventory().IsClosed() && !this.mainMenu.IsOpen() && !this.mainMenu.IsOnAnimation())
			{
				this.inventoryPulse.Loop();
				return;
			}
		}
		else
		{
			this.journalOpenUI.Loop();
			this.closeZoomUI.Loop();
			this.detectionHaloUI.Loop();
			this.annotationUI.Loop();
			this.statUI.Loop();
			this.unpluggedUI.Loop();
			this.mainMenu.Loop();
			this.inventoryUI.Loop();
			this.languageValidationUI.Loop();
			// Speech widgets update only when the game is not paused. Detection widgets have no
			// Loop call and update only in LateLoop.
			foreach (SpeechUI speechUI in this.speechUIs)
			{
				speechUI.Loop();
			}
			this.terminalUI.Loop();
			this.visiocodeUI.Loop();
			this.inventoryPulse.Loop();
			this.creditsUI.Loop();
		}
	}

	public void orig_LateLoop(bool hasResolutionChanged)
	{
		// Runs whether or not the game is paused. Only the speech widgets and the tooltip receive
		// the resolution flag.
		foreach (SpeechUI speechUI in this.speechUIs)
		{
			speechUI.LateLoop(hasResolutionChanged);
		}
		foreach (DetectionUI detectionUI in this.detectionUIs)
		{
			detectionUI.LateLoop();
		}
		this.toolTipUI.LateLoop(hasResolutionChanged);
		this.soundUI.LateLoop();
		this.terminalUI.LateLoop();
		this.visiocodeUI.LateLoop();
		this.annotationUI.LateLoop();
		this.radarUI.LateLoop();
	}

	public CutoffUI cutoffUI;

	public SpeechUI speechUITemplate;

	public DetectionUI detectionUITemplate;

	public ToolTipUI toolTipUI;

	public CinematicUI cinematicUI;

	public DetectionHaloUI detectionHaloUI;

	public SoundUI soundUI;

	public JournalOpenUI journalOpenUI;

	public CloseZoomUI closeZoomUI;

	public Animator introTextAnimator;

	public JournalAnnotationUI annotationUI;

	public LanguageValidationUI languageValidationUI;

	public TutorialUI tutorialUI;

	public TutorialElementUI[] ingameTutorials;

	public StatUI statUI;

	public LoadUI loadUI;

	public UnpluggedUI unpluggedUI;

	public MainMenu mainMenu;

	public InventoryUI inventoryUI;

	public RadarUI radarUI;

	public TerminalKeyboardsUI terminalKeyboardsUI;

	public SpecialistScreenUI specialistScreen;

	public ExilFaceUI exilFaceUI;

	public GameObject exilSimulationFaceUI;

	public GameObject intercomScreen;

	public GameObject terminalBandes;

	public GameObject visiocodeBandes;

	public Material runeBloomMat;

	public Material tatooBloomMat;

	public Material outlineBloomMat;

	public Material outlineFullBloomMat;

	public Material coverBloomMat;

	public Canvas inGameCanevas;

	public Canvas globalCanevas;

	public GameObject itemShineTemplate;

	public GameObject itemShineLongTemplate;

	public GameObject itemShineSpeedTemplate;

	public Animator shineDoorAnimator;

	public Animator credits;

	public Animator endText;

	public InventoryPulse inventoryPulse;

	public CreditsUI creditsUI;

	/// <summary>
	/// Stays null until orig_Init fills it with the template.
	/// </summary>
	private List<SpeechUI> speechUIs;

	private List<DetectionUI> detectionUIs;

	private TerminalUI terminalUI;

	private VisiocodeUI visiocodeUI;

	/// <summary>
	/// Optional. Init, Loop and LateLoop skip it while it is null.
	/// </summary>
	internal UIKeyboard keyboard;

	internal UIToast toast;
}
