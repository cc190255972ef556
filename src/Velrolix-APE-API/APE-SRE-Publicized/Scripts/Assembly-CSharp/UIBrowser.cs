using System.Collections.Generic;
using UnityEngine;

public class UIBrowser : AbstractUIBrowser
{
	public UIBrowser(int newBrowserId, OverableUI[][] newUis, int initialI, int initialJ) : base(newBrowserId)
	{
		this.uis = newUis;
		this.i = initialI;
		this.j = initialJ;
		this.selectedUI = null;
		this.SelectUI();
	}

	public override void ResetPosition(int newI, int newJ)
	{
		this.i = newI;
		this.j = newJ;
	}

	public override void RefreshSelectedUI(OverableUI previsouSelectedUI, PadStick padStick, IEnumerable<BulleTradUI> bulles, bool isCursorOff)
	{
		int num = 2147483647;
		int x = this.i;
		int y = this.j;
		if (previsouSelectedUI == null || (this.selectedUI != null && this.selectedUI.GetInstanceId() == previsouSelectedUI.GetInstanceId()))
		{
			this.selectedUI = null;
		}
		if (!isCursorOff)
		{
			switch (padStick.GetPadDirection())
			{
			case PadStick.PadDirection.LEFT:
				for (int i = 0; i < this.uis.Length; i++)
				{
					for (int j = Mathf.Min(this.j, this.uis[i].Length) - 1; j >= 0; j--)
					{
						int num2 = Mathf.Abs(i - this.i) * 2 + Mathf.Abs(j - this.j);
						if (num2 < num && this.uis[i][j] != null && this.uis[i][j].IsDisplayed())
						{
							x = i;
							y = j;
							num = num2;
						}
					}
				}
				break;
			case PadStick.PadDirection.RIGHT:
				for (int k = 0; k < this.uis.Length; k++)
				{
					for (int l = this.j + 1; l < this.uis[k].Length; l++)
					{
						int num3 = Mathf.Abs(k - this.i) * 2 + Mathf.Abs(l - this.j);
						if (num3 < num && this.uis[k][l] != null && this.uis[k][l].IsDisplayed())
						{
							x = k;
							y = l;
							num = num3;
						}
					}
				}
				break;
			case PadStick.PadDirection.UP:
				for (int m = this.i - 1; m >= 0; m--)
				{
					for (int n = 0; n < this.uis[m].Length; n++)
					{
						int num4 = Mathf.Abs(m - this.i) + Mathf.Abs(n - this.j) * 2;
						if (num4 < num && this.uis[m][n] != null && this.uis[m][n].IsDisplayed())
						{
							x = m;
							y = n;
							num = num4;
						}
					}
				}
				break;
			case PadStick.PadDirection.DOWN:
				for (int num5 = this.i + 1; num5 < this.uis.Length; num5++)
				{
					for (int num6 = 0; num6 < this.uis[num5].Length; num6++)
					{
						int num7 = Mathf.Abs(num5 - this.i) + Mathf.Abs(num6 - this.j) * 2;
						if (num7 < num && this.uis[num5][num6] != null && this.uis[num5][num6].IsDisplayed())
						{
							x = num5;
							y = num6;
							num = num7;
						}
					}
				}
				break;
			}
		}
		this.i = x;
		this.j = y;
		this.SelectUI();
	}

	private void SelectUI()
	{
		bool flag = this.i < 0 || this.j < 0 || this.uis == null || this.uis.Length == 0 || this.uis[0] == null || this.uis[0].Length == 0;
		if (flag)
		{
			return;
		}
		this.orig_SelectUI();
	}

	public override void QuitBrowser()
	{
		if (this.selectedUI != null)
		{
			this.selectedUI.AutoExit(true);
			this.selectedUI = null;
		}
	}

	public int GetIndex
	{
		get
		{
			return this.i;
		}
	}

	private void orig_SelectUI()
	{
		OverableUI overableUI = this.uis[this.i][this.j];
		while (overableUI == null && this.j > 0)
		{
			this.j--;
			overableUI = this.uis[this.i][this.j];
		}
		while (overableUI == null && this.j < this.uis[this.i].Length - 1)
		{
			this.j++;
			overableUI = this.uis[this.i][this.j];
		}
		if (!overableUI.IsDisplayed())
		{
			int num = 2147483647;
			int x = this.i;
			int y = this.j;
			for (int i = 0; i < this.uis.Length; i++)
			{
				for (int j = 0; j < this.uis[i].Length; j++)
				{
					int num2 = Mathf.Abs(i - this.i) + Mathf.Abs(j - this.j);
					if (num2 < num && this.uis[i][j] != null && this.uis[i][j].IsDisplayed())
					{
						x = i;
						y = j;
						num = num2;
					}
				}
			}
			this.i = x;
			this.j = y;
			overableUI = this.uis[this.i][this.j];
		}
		if (overableUI.IsDisplayed())
		{
			if (this.selectedUI == null)
			{
				overableUI.OnOver();
				this.selectedUI = overableUI;
				return;
			}
			if (this.selectedUI.GetInstanceId() != overableUI.GetInstanceId())
			{
				this.selectedUI.AutoExit(true);
				overableUI.OnOver();
				this.selectedUI = overableUI;
				return;
			}
		}
		else if (this.selectedUI != null)
		{
			this.selectedUI.AutoExit(true);
			this.selectedUI = null;
		}
	}

	private OverableUI[][] uis;

	private int i;

	private int j;

	private OverableUI selectedUI;
}
