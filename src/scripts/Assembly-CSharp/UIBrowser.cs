/*
 * Moves a stick-driven selection over a jagged grid uis[i][j] of OverableUI, where i is the row
 * and j the column. RefreshSelectedUI finds the nearest displayed cell strictly on the side the
 * stick points to. SelectUI then snaps to a non-null, displayed cell and moves the hover there,
 * calling AutoExit on the old element and OnOver on the new one. selectedUI is the one hovered
 * element this browser holds, and QuitBrowser releases it.
 */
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
		// The constructor hovers its starting cell at once.
		this.SelectUI();
	}

	public override void ResetPosition(int newI, int newJ)
	{
		this.i = newI;
		// Only the indices change; the hover moves on the next SelectUI.
		this.j = newJ;
	}

	public override void RefreshSelectedUI(OverableUI previsouSelectedUI, PadStick padStick, IEnumerable<BulleTradUI> bulles, bool isCursorOff)
	{
		int minDistance = int.MaxValue;
		int x = this.i;
		int y = this.j;
		// Forgetting the selection makes SelectUI call OnOver on its target again, even when that
		// target is the same element.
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
					// Mathf.Min keeps the search inside shorter rows while scanning only the
					// columns left of j.
					for (int j = Mathf.Min(this.j, this.uis[i].Length) - 1; j >= 0; j--)
					{
						// For left and right, the row offset counts double. From (1,3), (1,1)
						// scores 2 and beats (0,2) at 3; ties keep the first cell found, because
						// the test is strict.
						int distance = Mathf.Abs(i - this.i) * 2 + Mathf.Abs(j - this.j);
						if (distance < minDistance && this.uis[i][j] != null && this.uis[i][j].IsDisplayed())
						{
							x = i;
							y = j;
							minDistance = distance;
						}
					}
				}
				break;
			case PadStick.PadDirection.RIGHT:
				for (int k = 0; k < this.uis.Length; k++)
				{
					for (int l = this.j + 1; l < this.uis[k].Length; l++)
					{
						int distance = Mathf.Abs(k - this.i) * 2 + Mathf.Abs(l - this.j);
						if (distance < minDistance && this.uis[k][l] != null && this.uis[k][l].IsDisplayed())
						{
							x = k;
							y = l;
							minDistance = distance;
						}
					}
				}
				break;
			case PadStick.PadDirection.UP:
				for (int m = this.i - 1; m >= 0; m--)
				{
					for (int n = 0; n < this.uis[m].Length; n++)
					{
						// For up and down, the column offset counts double instead.
						int distance = Mathf.Abs(m - this.i) + Mathf.Abs(n - this.j) * 2;
						if (distance < minDistance && this.uis[m][n] != null && this.uis[m][n].IsDisplayed())
						{
							x = m;
							y = n;
							minDistance = distance;
						}
					}
				}
				break;
			case PadStick.PadDirection.DOWN:
				for (int i = this.i + 1; i < this.uis.Length; i++)
				{
					for (int j = 0; j < this.uis[i].Length; j++)
					{
						int distance = Mathf.Abs(i - this.i) + Mathf.Abs(j - this.j) * 2;
						if (distance < minDistance && this.uis[i][j] != null && this.uis[i][j].IsDisplayed())
						{
							x = i;
							y = j;
							minDistance = distance;
						}
					}
				}
				break;
			}
		}
		// If no candidate is found, the position stays put and SelectUI re-checks it.
		this.i = x;
		this.j = y;
		this.SelectUI();
	}

	private void SelectUI()
	{
		// A negative index or an empty grid leaves the selection untouched; only the first row's
		// length is checked.
		if (this.i < 0 || this.j < 0 || this.uis == null || this.uis.Length == 0 || this.uis[0] == null || this.uis[0].Length == 0)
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
		// Slides left, then right, along the row to the nearest non-null cell.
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
		// If that cell is hidden, the nearest displayed cell anywhere is chosen by plain
		// row-plus-column distance; if none exists, the position stays.
		if (!overableUI.IsDisplayed())
		{
			int minDistance = int.MaxValue;
			int x = this.i;
			int y = this.j;
			for (int i = 0; i < this.uis.Length; i++)
			{
				for (int j = 0; j < this.uis[i].Length; j++)
				{
					int distance = Mathf.Abs(i - this.i) + Mathf.Abs(j - this.j);
					if (distance < minDistance && this.uis[i][j] != null && this.uis[i][j].IsDisplayed())
					{
						x = i;
						y = j;
						minDistance = distance;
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
