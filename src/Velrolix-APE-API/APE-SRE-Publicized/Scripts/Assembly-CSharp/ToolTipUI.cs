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
		this.texts.Add(this.textTemplate);
		this.animator = base.GetComponent<Animator>();
		base.gameObject.SetActive(false);
		this.currentRune = null;
		this.runeToDisplay = null;
		this.forced = false;
		this.initialSize = this.textTemplate.text.fontSize;
		this.previousRuneId = "";
	}

	public void EnterRune(AbstractRuneTip rune)
	{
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
		this.runeToDisplay = this.currentRune;
		this.forced = false;
		if (instance.GetInputsController().DisplayRappelToolTip())
		{
			TerminalUI terminalUI = instance.GetUIController().GetTerminalUI();
			BulleTradUI bulleTradUI;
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
				if (!uicontroller.mainMenu.IsOpen() && !uicontroller.annotationUI.IsOpen())
				{
					this.runeToDisplay = bulleTradUI;
					this.forced = true;
				}
			}
		}
		if (this.runeToDisplay != null)
		{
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
		return false;
	}

	public void ExitRune(AbstractRuneTip rune)
	{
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
		stringBuilder.Append((int)this.runeToDisplay.GetLanguageType());
		stringBuilder.Append(";");
		foreach (int num in this.runeToDisplay.GetRunes())
		{
			stringBuilder.Append(num);
			stringBuilder.Append(";");
		}
		string text = stringBuilder.ToString();
		if (!text.Equals(this.previousRuneId) | hasResolutionChanged || instance.GetJournal().IsOpened())
		{
			bool flag = true;
			LanguageData language = this.runeToDisplay.GetLanguage();
			I18nType i18n = instance.GetPlateformController().GetOptions().i18n;
			int num2 = this.runeToDisplay.GetRunes().Length;
			int num3 = 0;
			int num4;
			if (i18n == I18nType.CHINESE || i18n == I18nType.JAPANESE || i18n == I18nType.KOREAN || i18n == I18nType.TAIWANESE)
			{
				num4 = this.asiaticSize;
			}
			else
			{
				num4 = this.initialSize;
			}
			while (this.texts.Count < num2)
			{
				this.texts.Add(UnityEngine.Object.Instantiate<ToolTipTextUI>(this.textTemplate, this.textTemplate.transform.parent));
			}
			foreach (ToolTipTextUI toolTipTextUI in this.texts)
			{
				if (num3 < num2)
				{
					RuneData runeData = language.GetRuneData(this.runeToDisplay.GetRunes()[num3]);
					if (!toolTipTextUI.gameObject.activeSelf)
					{
						toolTipTextUI.gameObject.SetActive(true);
					}
					string text2;
					if (runeData.IsTranslated())
					{
						text2 = (runeData.GetTranslation(i18n).ToUpper() ?? "");
						toolTipTextUI.UpdateFont(false, this.textTemplate.text.color.a, i18n);
					}
					else
					{
						if (runeData.HasAnnotation())
						{
							text2 = runeData.GetAnnotation(true);
							if (this.runeToDisplay.IsKeyRune())
							{
								text2 += " ?";
							}
						}
						else
						{
							text2 = this.notFoundRuneText;
						}
						toolTipTextUI.UpdateFont(true, this.textTemplate.text.color.a, i18n);
						flag = false;
					}
					if (num3 < num2 - 1)
					{
						text2 += " ";
					}
					toolTipTextUI.text.text = text2;
					toolTipTextUI.text.fontSize = num4;
				}
				else if (toolTipTextUI.gameObject.activeSelf)
				{
					toolTipTextUI.gameObject.SetActive(false);
				}
				num3++;
			}
			if (flag)
			{
				bool flag2 = true;
				using (List<ToolTipTextUI>.Enumerator enumerator = this.texts.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ToolTipTextUI toolTipTextUI2 = enumerator.Current;
						if (flag2)
						{
							if (!toolTipTextUI2.gameObject.activeSelf)
							{
								toolTipTextUI2.gameObject.SetActive(true);
							}
							toolTipTextUI2.text.text = this.runeToDisplay.GetTranslation(i18n).ToUpper();
							toolTipTextUI2.UpdateFont(false, this.textTemplate.text.color.a, i18n);
							flag2 = false;
						}
						else if (toolTipTextUI2.gameObject.activeSelf)
						{
							toolTipTextUI2.gameObject.SetActive(false);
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
					ToolTipTextUI toolTipTextUI3 = enumerator.Current;
					LayoutRebuilder.ForceRebuildLayoutImmediate(toolTipTextUI3.textRect);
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
					ToolTipTextUI toolTipTextUI4 = enumerator.Current;
					toolTipTextUI4.RefreshAlpha(this.textTemplate.text.color.a);
				}
			}
			base.transform.position = this.ToolTipClampPosition(this.runeToDisplay.GetPosition());
		}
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
		this.previousRuneId = text;
	}

	public Animator GetAnimator()
	{
		return this.animator;
	}

	private Vector3 ToolTipClampPosition(Vector3 rawPosition)
	{
		Vector2 vector = new Vector2((this.bulle.rect.width + 10f) * 0.5f * (float)Screen.width / 3840f, 140f * (float)Screen.height / 2160f);
		return new Vector3(Mathf.Clamp(rawPosition.x, vector.x, (float)Screen.width - vector.x), Mathf.Clamp(rawPosition.y, vector.y, (float)Screen.height - vector.y), rawPosition.z);
	}

	public string notFoundRuneText;

	public RectTransform anchor;

	public RectTransform bulle;

	public RectTransform center;

	public ToolTipTextUI textTemplate;

	public int asiaticSize;

	public Image borderLeft;

	public Image borderRight;

	public Image borderPivot;

	public RectTransform borderRightRoot;

	public RectTransform borderRightAnchor;

	private List<ToolTipTextUI> texts;

	private AbstractRuneTip currentRune;

	private AbstractRuneTip runeToDisplay;

	private Animator animator;

	private bool forced;

	private int initialSize;

	private string previousRuneId;
}
