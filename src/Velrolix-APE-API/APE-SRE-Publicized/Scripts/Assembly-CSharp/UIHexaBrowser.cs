using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHexaBrowser : AbstractUIBrowser
{
	public UIHexaBrowser(int newBrowserId, OverableUI[][] newUis, bool newOffsetRaw, bool firstIsOffset, bool newHavePage, int newId) : base(newBrowserId)
	{
		this.uis = newUis;
		this.i = Mathf.Clamp(newId, -3, 0);
		this.j = 0;
		this.havePage = newHavePage;
		if (firstIsOffset)
		{
			this.offsetFlag = 1;
		}
		else
		{
			this.offsetFlag = 0;
		}
		this.offsetRaw = newOffsetRaw;
		this.selectedUI = null;
		if (newUis.Length != 0 && this.i >= 0)
		{
			this.SelectUI();
		}
		this.previousPos = 0;
	}

	public override void ResetPosition(int newI, int newJ)
	{
		this.i = newI;
		this.j = newJ;
		this.previousPos = 0;
	}

	public void ForceBulle(int newId)
	{
		this.i = Mathf.Clamp(newId, -3, -1);
	}

	public void QuitBulle()
	{
		if (this.i < 0)
		{
			this.i = 0;
			this.j = 0;
		}
	}

	public int GetBrowserBulleId()
	{
		return this.i;
	}

	public override void RefreshSelectedUI(OverableUI previsouSelectedUI, PadStick padStick, IEnumerable<BulleTradUI> bulles, bool isCursorOff)
	{
		GameController instance = GameController.GetInstance();
		int num = this.i;
		int num2 = this.j;
		if (previsouSelectedUI == null || (this.selectedUI != null && this.selectedUI.GetInstanceId() == previsouSelectedUI.GetInstanceId()))
		{
			this.selectedUI = null;
		}
		if (!isCursorOff)
		{
			switch (padStick.GetPadAngleDirection(this.offsetRaw))
			{
			case PadStick.PadAngleDirection.UP:
				num--;
				break;
			case PadStick.PadAngleDirection.DOWN:
				num++;
				break;
			case PadStick.PadAngleDirection.LEFT:
				num2--;
				break;
			case PadStick.PadAngleDirection.LEFT_UP:
				if (this.offsetRaw)
				{
					num--;
					if (num % 2 == this.offsetFlag)
					{
						num2--;
					}
				}
				else
				{
					num2--;
					if (num2 % 2 == this.offsetFlag)
					{
						num--;
					}
				}
				break;
			case PadStick.PadAngleDirection.LEFT_DOWN:
				if (this.offsetRaw)
				{
					num++;
					if (num % 2 == this.offsetFlag)
					{
						num2--;
					}
				}
				else
				{
					num2--;
					if (num2 % 2 == 1 - this.offsetFlag)
					{
						num++;
					}
				}
				break;
			case PadStick.PadAngleDirection.RIGHT:
				num2++;
				break;
			case PadStick.PadAngleDirection.RIGHT_UP:
				if (this.offsetRaw)
				{
					num--;
					if (num % 2 == 1 - this.offsetFlag)
					{
						num2++;
					}
				}
				else
				{
					num2++;
					if (num2 % 2 == this.offsetFlag)
					{
						num--;
					}
				}
				break;
			case PadStick.PadAngleDirection.RIGHT_DOWN:
				if (this.offsetRaw)
				{
					num++;
					if (num % 2 == 1 - this.offsetFlag)
					{
						num2++;
					}
				}
				else
				{
					num2++;
					if (num2 % 2 == 1 - this.offsetFlag)
					{
						num++;
					}
				}
				break;
			}
		}
		if (!this.havePage && bulles != null)
		{
			if (num2 < 0 && this.i >= 0)
			{
				this.previousPos = this.i;
				num = instance.GetUIController().GetTerminalUI().terminalLinkUI.GetBulleToSelect();
			}
			else if (num < 0 && this.i >= 0)
			{
				num = 0;
			}
			else if (num < 0 && num2 > 0)
			{
				num = this.previousPos;
				num2 = 0;
			}
			else if (this.i < 0 && num >= 0)
			{
				num = -1;
			}
		}
		if (this.havePage && num2 < 0 && num >= 0)
		{
			if (!instance.GetJournal().TrySwapBrowser())
			{
				this.selectedUI = previsouSelectedUI;
				return;
			}
		}
		else
		{
			if (num < 0 || this.uis.Length == 0)
			{
				Journal journal = instance.GetJournal();
				if (journal.IsOpened() && journal.nextRappel.gameObject.activeSelf)
				{
					this.i = Mathf.Clamp(num, -3, -1);
					switch (this.i)
					{
					case -3:
						this.SelectUI(journal.prevRappel);
						break;
					case -1:
						this.SelectUI(journal.nextRappel);
						break;
					default:
					{
						bool flag = false;
						foreach (BulleTradUI bulleTradUI in bulles)
						{
							if (previsouSelectedUI == null || previsouSelectedUI.GetInstanceId() != bulleTradUI.GetInstanceId())
							{
								instance.PlayGlobalSound("Play_world_hover", false);
							}
							this.SelectUI(bulleTradUI);
							flag = true;
						}
						if (!flag)
						{
							num = 0;
						}
						break;
					}
					}
				}
				else
				{
					BulleTradUI bulleTradUI2 = null;
					int num3 = 1;
					if (bulles != null)
					{
						foreach (BulleTradUI bulleTradUI3 in bulles)
						{
							if (bulleTradUI3 != null && (num3 <= Mathf.Abs(num) || num >= 0))
							{
								bulleTradUI2 = bulleTradUI3;
								this.i = -num3;
							}
							num3++;
						}
					}
					if (bulleTradUI2 == null)
					{
						num = 0;
					}
					else
					{
						if (previsouSelectedUI == null || previsouSelectedUI.GetInstanceId() != bulleTradUI2.GetInstanceId())
						{
							instance.PlayGlobalSound("Play_world_hover", false);
						}
						this.SelectUI(bulleTradUI2);
					}
				}
			}
			if (num >= 0 && this.uis.Length != 0)
			{
				num = Mathf.Clamp(num, 0, this.uis.Length - 1);
				num2 = Mathf.Clamp(num2, 0, this.uis[num].Length - 1);
				if (this.uis[num][num2] != null)
				{
					this.i = num;
					this.j = num2;
				}
				this.SelectUI();
			}
		}
	}

	private void SelectUI()
	{
		OverableUI ui = this.uis[this.i][this.j];
		bool flag = ui == null;
		if (flag)
		{
			for (int i = 0; i < this.uis.Length; i++)
			{
				for (int j = 0; j < this.uis[i].Length; j++)
				{
					bool flag2 = this.uis[i][j] != null;
					if (flag2)
					{
						this.i = i;
						this.j = j;
						ui = this.uis[this.i][this.j];
						break;
					}
				}
				bool flag3 = ui != null;
				if (flag3)
				{
					break;
				}
			}
		}
		this.SelectUI(ui);
	}

	private void SelectUI(OverableUI newUI)
	{
		bool flag = newUI != null;
		if (flag)
		{
			bool flag2 = this.selectedUI == null;
			if (flag2)
			{
				newUI.OnOver();
				this.selectedUI = newUI;
			}
			else
			{
				bool flag3 = this.selectedUI.GetInstanceId() != newUI.GetInstanceId();
				if (flag3)
				{
					this.selectedUI.AutoExit(true);
					newUI.OnOver();
					this.selectedUI = newUI;
				}
			}
		}
	}

	public override void QuitBrowser()
	{
		if (this.selectedUI != null)
		{
			this.selectedUI.AutoExit(true);
			this.selectedUI = null;
		}
	}

	public RuneData GetCurrentRune()
	{
		if (this.selectedUI == null || !this.selectedUI.GetType().Equals(typeof(JournalKeyUI)))
		{
			return null;
		}
		return ((JournalKeyUI)this.selectedUI).GetRuneData();
	}

	private OverableUI[][] uis;

	private int i;

	private int j;

	private int offsetFlag;

	private bool offsetRaw;

	private OverableUI selectedUI;

	private bool havePage;

	private int previousPos;
}
