/*
 * Presents an inscription written on a journal page as a rune tooltip target. When the pointer
 * enters it, it registers with the tooltip and input controllers and shows its illustration;
 * AutoExit undoes both and hides the illustration again. Init must run before any position query,
 * because GetPosition and GetCenter project the world-space points it caches from the BoxCollider
 * through the current camera on each call. Rune ids, translations and language come straight from
 * the attached inscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalLookRune : MonoBehaviour, AbstractRuneTip, OverableUI, JournalPageBrowsable {

	public Inscription inscription;
	public Vector3 bulleOffset;
	public Image illustration;
	
	/// <summary>
	/// World-space tooltip anchor, which is the collider anchor shifted by bulleOffset; center is
	/// the same computation with a zero offset.
	/// </summary>
	private Vector3 anchor;
	private Vector3 center;
	
	private bool isOn;
	
	public void Init() {
		illustration.gameObject.SetActive(false);
		anchor = LookRune.ComputeAnchor(transform.GetComponent<BoxCollider>(), transform, bulleOffset);
		center = LookRune.ComputeAnchor(transform.GetComponent<BoxCollider>(), transform, Vector3.zero);
		isOn = false;
	}
	
	public void Resume() {
		illustration.gameObject.SetActive(false);
		isOn = false;
	}
	
	public bool AutoExit(bool forceExit) {
		GameController instance = GameController.GetInstance();
		instance.GetUIController().toolTipUI.ExitRune(this);
		instance.GetInputsController().ExitUI(this);
		illustration.gameObject.SetActive(false);
		isOn = false;
		return true;
	}
	
	public InteractiveCursorType GetCursorType() {
		return InteractiveCursorType.MOVE;
	}

	public int GetInstanceId() {
		return gameObject.GetInstanceID();
	}
	
	public Vector3 GetPosition() {
		return GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(anchor);
	}
	
	public Vector3 GetCenter() {
		return GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(center);
	}

	public int[] GetRunes() {
		return inscription.inscription.runes;
	}

	public string GetTranslation(I18nType type) {
		return inscription.inscription.i18n.GetTranslation(type);
	}
	
	public LanguageData GetLanguage() {
		return GameController.GetInstance().GetLanguageController().GetLanguageData(inscription.inscription.language);
	}
	
	public LanguageType GetLanguageType() {
		return inscription.inscription.language;
	}

	/// <summary>
	/// Does nothing while the main menu is open, so isOn stays false and no tooltip or UI focus
	/// starts behind the menu.
	/// </summary>
	public void OnEnter() {
		GameController instance = GameController.GetInstance();
		UIController controller = instance.GetUIController();
		if (!controller.mainMenu.IsOpen()) {
			controller.toolTipUI.EnterRune(this);
			instance.GetInputsController().EnterUI(this);
			illustration.gameObject.SetActive(true);
			isOn = true;
		}
	}
	
	public void CheckClick() {
	}
	
	/// <summary>
	/// Reports itself as displayed only while the journal is open.
	/// </summary>
	public bool IsDisplayed() {
		return GameController.GetInstance().GetJournal().IsOpened();
	}
	
	public bool ForceCusorOn() {
		return false;
	}

	public bool IsKeyRune() {
		return false;
	}

	public LookInteractive GetLookInteractive() {
		return null;
	}

	/// <summary>
	/// The hover sound is skipped while a drag is in progress.
	/// </summary>
	public void OnOver() {
		GameController instance = GameController.GetInstance();
		if (!instance.GetInputsController().IsDragging()) {
			instance.PlayGlobalSound("Play_world_rune_hover", true);
		}
	}
	
	public bool TryOpenJournal() {
		return false;
	}

	public bool IsOn() {
		return this.isOn;
	}

	public SpeechLine GetSpeechLine() {
		return this.inscription.inscription;
	}
	
	/// <summary>
	/// Explicit implementation that gives JournalPageBrowsable the component's own instance id,
	/// which differs from the GameObject id returned by the public GetInstanceId.
	/// </summary>
	int JournalPageBrowsable.GetInstanceID() {
		return base.GetInstanceID();
	}
}
