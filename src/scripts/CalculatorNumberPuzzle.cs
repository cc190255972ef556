/*
 * A rune display whose inscription follows the in-progress position of a linked
 * CalculatorVariatorPuzzle. Init hands this element to the variator through SetNumber, and every
 * lookup (speech line, translation, language, highlighted rune mesh) uses the variator's
 * in-progress drag target clamped to the range of the array read. While the puzzle isn't in
 * action, hovering shows a rune tooltip and bloom, and the journal input opens the journal on this
 * tip. Init sets puzzle directly rather than through InitPuzzleElement, so GetLookInteractive
 * returns null for this element.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CalculatorNumberPuzzle : AbstractPuzzleElement, AbstractRuneTip, AbstractPostEffectMaskMesh
{
	public Inscription[] inscriptions;
	public Transform anchor;
	public MeshRenderer[] runeMeshs;
	public CalculatorVariatorPuzzle variator;

	public void Init(AbstractPuzzle newPuzzle)
	{
		this.puzzle = newPuzzle;
		variator.SetNumber(this);
	}

	public Vector3 GetPosition()
	{
		// Screen position of anchor, from the main camera, used as this tip's position.
		return (GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(this.anchor.position));
	}

	public int[] GetRunes()
	{
		return GetSpeechLine().runes;
	}

	public string GetTranslation(I18nType type)
	{
		return GetSpeechLine().i18n.GetTranslation(type);
	}

	public SpeechLine GetSpeechLine()
	{
		// Clamping keeps the index valid: with 4 inscriptions, target 6 reads index 3 and -1 reads
		// index 0.
		return this.inscriptions[Mathf.Clamp(variator.GetInProgressDragTarget(), 0, this.inscriptions.Length - 1)].inscription;
	}

	public LanguageData GetLanguage()
	{
		return (GameController.GetInstance().GetLanguageController().GetLanguageData(this.inscriptions[Mathf.Clamp(variator.GetInProgressDragTarget(), 0, this.inscriptions.Length - 1)].inscription.language));
	}

	public LanguageType GetLanguageType()
	{
		return (this.inscriptions[Mathf.Clamp(variator.GetInProgressDragTarget(), 0, this.inscriptions.Length - 1)].inscription.language);
	}

	public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
	{
		GameController instance = GameController.GetInstance();
		if (this.IsActiveRune() && instance.IsInGame())
		{
			// Clamped against runeMeshs' own length, which may differ from that of inscriptions.
			commandBuffer.DrawRenderer(this.runeMeshs[Mathf.Clamp(variator.GetInProgressDragTarget(), 0, runeMeshs.Length - 1)], instance.GetUIController().runeBloomMat, 0);
		}
	}

	public override void OnEnter()
	{
		if (this.IsActiveRune())
		{
			GameController instance = GameController.GetInstance();
			instance.GetUIController().toolTipUI.EnterRune(this);
			instance.GetInputsController().EnterUI(this);
			PostEffectMaskRenderer.AddBloom(this);
		}
	}

	public override bool AutoExit(bool forceExit)
	{
		GameController instance = GameController.GetInstance();
		instance.GetUIController().toolTipUI.ExitRune(this);
		instance.GetInputsController().ExitUI(this);
		PostEffectMaskRenderer.RemoveBloom(this);
		return true;
	}

	public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.RUNES;
	}

	protected override bool IsActiveRune()
	{
		// Runes count as active whenever the puzzle reports no action in progress.
		return !this.puzzle.OnAction();
	}

	public override bool IsDisplayed()
	{
		GameController instance = GameController.GetInstance();
		return instance.GetJournal().IsClosed() && !instance.GetInputsController().IsDragging() && !this.puzzle.IsOnAction();
	}

	public override void CheckClick()
	{
		if (this.IsDisplayed())
		{
			GameController instance = GameController.GetInstance();
			InputsController inputsController = instance.GetInputsController();
			// The tooltip and UI are left as soon as the journal opens so the hover state doesn't
			// persist behind it.
			if (inputsController.OnOpenJournalClic())
			{
				this.puzzle.OpenJournal(this);
				instance.GetUIController().toolTipUI.ExitRune(this);
				inputsController.ExitUI(this);
			}
		}
	}

	public bool OnlyOneFrame()
	{
		return false;
	}

	public bool IsKeyRune()
	{
		return false;
	}

	public override bool TryOpenJournal()
	{
		GameController instance = GameController.GetInstance();
		// Unlike CheckClick, this path plays the journal sound and keeps the element entered as
		// UI.
		instance.PlayGlobalSound("Play_journal_open", false);
		this.puzzle.OpenJournal(this);
		instance.GetUIController().toolTipUI.ExitRune(this);
		return true;
	}

	public override ItemReceiver GetItemReceiver()
	{
		return null;
	}

	public override bool CanBeUsedByPlayer()
	{
		// Usable only while the zoom UI is zoomed in.
		return IsActiveRune() && GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom();
	}

	public override bool DisplayCursor()
	{
		return false;
	}

	public override Vector3 GetCursorWorldPosition()
	{
		return base.transform.position;
	}

	public override int GetState()
	{
		return 0;
	}

	public override bool IsOnAction()
	{
		return false;
	}

	public override int GetNbState()
	{
		return 1;
	}
}
