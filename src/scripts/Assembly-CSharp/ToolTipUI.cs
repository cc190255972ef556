/*
 * Shows a floating bubble that translates the runes of the hovered AbstractRuneTip. While the
 * recall input is held, it can instead show a BulleTradUI from the open journal or from the
 * selected terminal link. EnterRune and ExitRune keep track of the hovered tip. Each frame, Loop
 * picks the tip to show and turns the GameObject on or off, and LateLoop then fills one text row
 * per rune. LateLoop rebuilds the rows only when the rune id or resolution changes, or while the
 * journal is open; otherwise it only refreshes alpha and position. Init must run first, because it
 * creates the row list and caches the animator and template font size.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipUI : MonoBehaviour
{
	public void Init()
	{
		base.gameObject.SetActive(true);
		this.texts = new List<ToolTipTextUI>();
		// The template row is the first entry, so it serves the first rune, and clones are made
		// only for further runes.
		this.texts.Add(this.textTemplate);
		this.animator = base.GetComponent<Animator>();
		base.gameObject.SetActive(false);
		this.currentRune = null;
		this.runeToDisplay = null;
		this.forced = false;
		// Font size restored in LateLoop for languages other than Chinese, Japanese, Korean and
		// Taiwanese.
		this.initialSize = this.textTemplate.text.fontSize;
		// An empty id forces a rebuild, since every built id holds at least the language number
		// and a semicolon.
		this.previousRuneId = "";
	}

	public void EnterRune(AbstractRuneTip rune)
	{
		// Hover changes are ignored while a bulle is forced; Loop clears the flag each frame and
		// sets it again only while the recall input still yields a bulle.
		if (this.forced)
		{
			return;
		}
		this.currentRune = rune;
		this.runeToDisplay = this.currentRune;
		this.animator.speed = 1f;
	}

	public bool Loop()
	{
		GameController instance = GameController.GetInstance();
		// Starts from the hovered tip each frame, so a forced bulle lasts only as long as the
		// recall input keeps choosing it.
		this.runeToDisplay = this.currentRune;
		this.forced = false;
		if (instance.GetInputsController().DisplayRappelToolTip())
		{
			TerminalUI terminalUI = instance.GetUIController().GetTerminalUI();
			BulleTradUI bulleTradUI;
			// The journal's bulle takes priority over the terminal link's bulle.
			if (instance.GetJournal().IsOpened())
			{
				bulleTradUI = instance.GetJournal().GetBulleTrad();
			}
			else if (terminalUI.IsDisplayed() && !terminalUI.terminalLinkUI.IsEnd() && terminalUI.terminalLinkUI.IsSelected())
			{
				bulleTradUI = ((terminalUI.terminalLinkUI.GetCurrentBulle() == null) ? null : terminalUI.terminalLinkUI.GetCurrentBulle().trad);
			}
			else
			{
				bulleTradUI = null;
			}
			if (bulleTradUI != null)
			{
				UIController uicontroller = instance.GetUIController();
				// With the main menu or annotation panel open, the hovered tip stays in place.
				if (!uicontroller.mainMenu.IsOpen() && !uicontroller.annotationUI.IsOpen())
				{
					this.runeToDisplay = bulleTradUI;
					this.forced = true;
				}
			}
		}
		if (this.runeToDisplay != null)
		{
			// Hidden when the tip is not displayed, tooltips are disallowed, or the tip has no
			// runes.
			if (!this.runeToDisplay.IsDisplayed() || !instance.CanDisplayToolTip() || this.runeToDisplay.GetRunes().Length == 0)
			{
				if (base.gameObject.activeSelf)
				{
					base.gameObject.SetActive(false);
				}
			}
			else if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
			}
			return base.gameObject.activeSelf;
		}
		// With no tip, the active state is left alone; LateLoop hides the object because
		// runeToDisplay is null.
		return false;
	}

	public void ExitRune(AbstractRuneTip rune)
	{
		// Only an exit from the tip currently held clears it, so a late exit from an earlier tip
		// cannot wipe a newer hover.
		if (rune != null && this.currentRune != null && rune.GetInstanceId() == this.currentRune.GetInstanceId())
		{
			this.currentRune = null;
			this.runeToDisplay = null;
		}
	}

	public void ForceExitRune()
	{
		this.currentRune = null;
		this.runeToDisplay = null;
		base.gameObject.SetActive(false);
	}

	public void LateLoop(bool hasResolutionChanged)
	{
		if (!base.gameObject.activeSelf)
		{
			// Reset so that the next time the bubble is shown, it always rebuilds.
			this.previousRuneId = "";
			return;
		}
		if (this.runeToDisplay == null)
		{
			if (base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(false);
			}
			this.previousRuneId = "";
			return;
		}
		GameController instance = GameController.GetInstance();
		StringBuilder stringBuilder = new StringBuilder();
		// Example: language type 2 with runes 5 and 12 gives the id "2;5;12;".
		stringBuilder.Append((int)this.runeToDisplay.GetLanguageType());
		stringBuilder.Append(";");
		foreach (int rune in this.runeToDisplay.GetRunes())
		{
			stringBuilder.Append(rune);
			stringBuilder.Append(";");
		}
		string runeId = stringBuilder.ToString();
		// Parsed as ((!equal) | resolution) || journalOpen, so the rows are rebuilt every frame
		// while the journal is open.
		if (!runeId.Equals(this.previousRuneId) | hasResolutionChanged || instance.GetJournal().IsOpened())
		{
			bool allTranslated = true;
			LanguageData language = this.runeToDisplay.GetLanguage();
			I18nType i18n = instance.GetPlateformController().GetOptions().i18n;
			int nbRunes = this.runeToDisplay.GetRunes().Length;
			int runeIndex = 0;
			int fontSize;
			if (i18n == I18nType.CHINESE || i18n == I18nType.JAPANESE || i18n == I18nType.KOREAN || i18n == I18nType.TAIWANESE)
			{
				fontSize = this.asiaticSize;
			}
			else
			{
				fontSize = this.initialSize;
			}
			// The pool grows to the rune count and never shrinks; surplus rows are hidden in the
			// loop below.
			while (this.texts.Count < nbRunes)
			{
				this.texts.Add(UnityEngine.Object.Instantiate<ToolTipTextUI>(this.textTemplate, this.textTemplate.transform.parent));
			}
			foreach (ToolTipTextUI toolTipTextUI in this.texts)
			{
				if (runeIndex < nbRunes)
				{
					RuneData runeData = language.GetRuneData(this.runeToDisplay.GetRunes()[runeIndex]);
					if (!toolTipTextUI.gameObject.activeSelf)
					{
						toolTipTextUI.gameObject.SetActive(true);
					}
					string runeText;
					if (runeData.IsTranslated())
					{
						runeText = (runeData.GetTranslation(i18n).ToUpper() ?? "");
						toolTipTextUI.UpdateFont(false, this.textTemplate.text.color.a, i18n);
					}
					else
					{
						if (runeData.HasAnnotation())
						{
							// Untranslated runes show their annotation, with " ?" for key runes,
							// or notFoundRuneText; UpdateFont(true, ...) styles them apart from
							// translated text.
							runeText = runeData.GetAnnotation(true);
							if (this.runeToDisplay.IsKeyRune())
							{
								runeText += " ?";
							}
						}
						else
						{
							runeText = this.notFoundRuneText;
						}
						toolTipTextUI.UpdateFont(true, this.textTemplate.text.color.a, i18n);
						allTranslated = false;
					}
					// Every row but the last gets a trailing space; for 3 runes, rows 0 and 1 end
					// with a space.
					if (runeIndex < nbRunes - 1)
					{
						runeText += " ";
					}
					toolTipTextUI.text.text = runeText;
					toolTipTextUI.text.fontSize = fontSize;
				}
				else if (toolTipTextUI.gameObject.activeSelf)
				{
					toolTipTextUI.gameObject.SetActive(false);
				}
				runeIndex++;
			}
			// When every rune is translated, the per-rune words collapse into one row holding the
			// whole tip's uppercase translation.
			if (allTranslated)
			{
				bool isFirst = true;
				using (List<ToolTipTextUI>.Enumerator enumerator = this.texts.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ToolTipTextUI toolTipTextUI = enumerator.Current;
						if (isFirst)
						{
							if (!toolTipTextUI.gameObject.activeSelf)
							{
								toolTipTextUI.gameObject.SetActive(true);
							}
							toolTipTextUI.text.text = this.runeToDisplay.GetTranslation(i18n).ToUpper();
							toolTipTextUI.UpdateFont(false, this.textTemplate.text.color.a, i18n);
							isFirst = false;
						}
						else if (toolTipTextUI.gameObject.activeSelf)
						{
							toolTipTextUI.gameObject.SetActive(false);
						}
					}
				}
			}
			if (!this.anchor.gameObject.activeSelf)
			{
				this.anchor.gameObject.SetActive(true);
			}
			base.transform.position = this.ToolTipClampPosition(this.runeToDisplay.GetPosition());
			using (List<ToolTipTextUI>.Enumerator enumerator = this.texts.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ToolTipTextUI toolTipTextUI = enumerator.Current;
					// The text rows are rebuilt before center, bulle and anchor, so each container
					// sees its children's new sizes in the same frame.
					LayoutRebuilder.ForceRebuildLayoutImmediate(toolTipTextUI.textRect);
				}
			}
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.center);
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.bulle);
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.anchor);
		}
		else
		{
			using (List<ToolTipTextUI>.Enumerator enumerator = this.texts.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ToolTipTextUI toolTipTextUI = enumerator.Current;
					// Cheap path: only the alpha and position are updated.
					toolTipTextUI.RefreshAlpha(this.textTemplate.text.color.a);
				}
			}
			base.transform.position = this.ToolTipClampPosition(this.runeToDisplay.GetPosition());
		}
		// Borders are drawn only at full template alpha; any lower alpha makes them fully
		// transparent.
		if (this.textTemplate.text.color.a >= 1f)
		{
			this.borderLeft.color = Color.white;
			this.borderRight.color = Color.white;
			this.borderPivot.color = Color.black;
		}
		else
		{
			this.borderLeft.color = new Color(1f, 1f, 1f, 0f);
			this.borderRight.color = new Color(1f, 1f, 1f, 0f);
			this.borderPivot.color = new Color(0f, 0f, 0f, 0f);
		}
		this.borderRightRoot.position = this.borderRightAnchor.position;
		// Stored so that the next frame can skip the rebuild when nothing changed.
		this.previousRuneId = runeId;
	}

	public Animator GetAnimator()
	{
		return this.animator;
	}

	private Vector3 ToolTipClampPosition(Vector3 rawPosition)
	{
		// Margins are scaled from a 3840x2160 reference. On 1920x1080 with a bulle width of 590,
		// margin.x = 600*0.5*1920/3840 = 150 and margin.y = 140*1080/2160 = 70, so x is clamped to
		// [150,1770] and y to [70,1010].
		Vector2 margin = new Vector2((this.bulle.rect.width + 10f) * 0.5f * Screen.width / 3840f, 140f * Screen.height / 2160f);
		return new Vector3(Mathf.Clamp(rawPosition.x, margin.x, Screen.width - margin.x), Mathf.Clamp(rawPosition.y, margin.y, Screen.height - margin.y), rawPosition.z);
	}

	/// <summary>
	/// Text shown for an untranslated rune that has no annotation.
	/// </summary>
	public string notFoundRuneText;

	public RectTransform anchor;

	public RectTransform bulle;

	public RectTransform center;

	public ToolTipTextUI textTemplate;

	/// <summary>
	/// Font size used for Chinese, Japanese, Korean and Taiwanese.
	/// </summary>
	public int asiaticSize;

	public Image borderLeft;

	public Image borderRight;

	public Image borderPivot;

	public RectTransform borderRightRoot;

	public RectTransform borderRightAnchor;

	/// <summary>
	/// Pool of text rows; row n shows rune n.
	/// </summary>
	private List<ToolTipTextUI> texts;

	private AbstractRuneTip currentRune;

	/// <summary>
	/// Either the hovered tip or the bulle forced by the recall input.
	/// </summary>
	private AbstractRuneTip runeToDisplay;

	private Animator animator;

	private bool forced;

	private int initialSize;

	private string previousRuneId;
}
