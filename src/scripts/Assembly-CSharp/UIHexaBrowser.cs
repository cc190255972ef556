/*
 * Moves a stick-driven selection over a hexagonal layout of OverableUI stored as a jagged array.
 * Negative row indices stand for targets off the grid. In the journal, -3 and -1 are the prev and
 * next rappel buttons and -2 is the bulles; otherwise -n picks among the bulles by position.
 * RefreshSelectedUI turns the stick's angle into a candidate (newI, newJ) and remaps moves off the
 * grid to bulles or a page swap. It then either hovers an off-grid target directly or clamps into
 * the grid and calls SelectUI. SelectUI(OverableUI) keeps one hovered element, calling AutoExit on
 * the old one and OnOver on the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHexaBrowser : AbstractUIBrowser
{
	public UIHexaBrowser(int newBrowserId, OverableUI[][] newUis, bool newOffsetRaw, bool firstIsOffset, bool newHavePage, int newId) : base(newBrowserId)
	{
		this.uis = newUis;
		// Clamped to [-3,0], so any positive id starts at row 0; a negative id starts off the grid
		// and hovers nothing yet.
		this.i = Mathf.Clamp(newId, -3, 0);
		this.j = 0;
		this.havePage = newHavePage;
		if (firstIsOffset)
		{
			// Sets which parity of row, or of column, is shifted by half a cell.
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
		// Forces an off-grid target in the range -3..-1 without changing the hover.
		this.i = Mathf.Clamp(newId, -3, -1);
	}

	public void QuitBulle()
	{
		// Returns to the grid origin only when off the grid; the hover is left as is.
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
		int newI = this.i;
		int newJ = this.j;
		if (previsouSelectedUI == null || (this.selectedUI != null && this.selectedUI.GetInstanceId() == previsouSelectedUI.GetInstanceId()))
		{
			this.selectedUI = null;
		}
		if (!isCursorOff)
		{
			switch (padStick.GetPadAngleDirection(this.offsetRaw))
			{
			case PadStick.PadAngleDirection.UP:
				newI--;
				break;
			case PadStick.PadAngleDirection.DOWN:
				newI++;
				break;
			case PadStick.PadAngleDirection.LEFT:
				newJ--;
				break;
			case PadStick.PadAngleDirection.LEFT_UP:
				if (this.offsetRaw)
				{
					newI--;
					// Example with offsetRaw and offsetFlag 0: from (3,2), newI=2 has parity 0, so
					// the move reaches (2,1); from (2,2), it reaches (1,2). In C#, -1 % 2 is -1,
					// which matches neither flag.
					if (newI % 2 == this.offsetFlag)
					{
						newJ--;
					}
				}
				else
				{
					newJ--;
					if (newJ % 2 == this.offsetFlag)
					{
						newI--;
					}
				}
				break;
			case PadStick.PadAngleDirection.LEFT_DOWN:
				if (this.offsetRaw)
				{
					newI++;
					if (newI % 2 == this.offsetFlag)
					{
						newJ--;
					}
				}
				else
				{
					newJ--;
					if (newJ % 2 == 1 - this.offsetFlag)
					{
						newI++;
					}
				}
				break;
			case PadStick.PadAngleDirection.RIGHT:
				newJ++;
				break;
			case PadStick.PadAngleDirection.RIGHT_UP:
				if (this.offsetRaw)
				{
					newI--;
					if (newI % 2 == 1 - this.offsetFlag)
					{
						newJ++;
					}
				}
				else
				{
					newJ++;
					if (newJ % 2 == this.offsetFlag)
					{
						newI--;
					}
				}
				break;
			case PadStick.PadAngleDirection.RIGHT_DOWN:
				if (this.offsetRaw)
				{
					newI++;
					if (newI % 2 == 1 - this.offsetFlag)
					{
						newJ++;
					}
				}
				else
				{
					newJ++;
					if (newJ % 2 == 1 - this.offsetFlag)
					{
						newI++;
					}
				}
				break;
			}
		}
		// Without pages: leaving the left edge saves the row and jumps to the terminal link's
		// bulle; leaving the top clamps to row 0; moving right from a bulle returns to the saved
		// row at column 0; any other move back onto the grid stays on bulle -1.
		if (!this.havePage && bulles != null)
		{
			if (newJ < 0 && this.i >= 0)
			{
				this.previousPos = this.i;
				newI = instance.GetUIController().GetTerminalUI().terminalLinkUI.GetBulleToSelect();
			}
			else if (newI < 0 && this.i >= 0)
			{
				newI = 0;
			}
			else if (newI < 0 && newJ > 0)
			{
				newI = this.previousPos;
				newJ = 0;
			}
			else if (this.i < 0 && newI >= 0)
			{
				newI = -1;
			}
		}
		// With pages, leaving the left edge asks the journal to swap browsers; if the swap is
		// refused, the previous selection is restored and nothing moves.
		if (this.havePage && newJ < 0 && newI >= 0)
		{
			if (!instance.GetJournal().TrySwapBrowser())
			{
				this.selectedUI = previsouSelectedUI;
				return;
			}
		}
		else
		{
			if (newI < 0 || this.uis.Length == 0)
			{
				Journal journal = instance.GetJournal();
				if (journal.IsOpened() && journal.nextRappel.gameObject.activeSelf)
				{
					// Case -2 hovers each bulle in turn, so the last one ends up selected; the
					// hover sound plays for each bulle that differs from the previous selection.
					this.i = Mathf.Clamp(newI, -3, -1);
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
						bool bulleSelected = false;
						foreach (BulleTradUI bulleTradUI in bulles)
						{
							if (previsouSelectedUI == null || previsouSelectedUI.GetInstanceId() != bulleTradUI.GetInstanceId())
							{
								instance.PlayGlobalSound("Play_world_hover", false);
							}
							this.SelectUI(bulleTradUI);
							bulleSelected = true;
						}
						if (!bulleSelected)
						{
							// Row 0 falls through to the grid branch below, since newI is now
							// non-negative.
							newI = 0;
						}
						break;
					}
					}
				}
				else
				{
					BulleTradUI selectedBulle = null;
					int bulleId = 1;
					if (bulles != null)
					{
						foreach (BulleTradUI bulleTradUI in bulles)
						{
							// Picks the last non-null bulle whose 1-based position is at most
							// |newI|, or the last non-null one if newI is non-negative. With
							// bulles A, B, C, newI=-2 picks B and -5 picks C with i=-3.
							if (bulleTradUI != null && (bulleId <= Mathf.Abs(newI) || newI >= 0))
							{
								selectedBulle = bulleTradUI;
								this.i = -bulleId;
							}
							bulleId++;
						}
					}
					if (selectedBulle == null)
					{
						newI = 0;
					}
					else
					{
						if (previsouSelectedUI == null || previsouSelectedUI.GetInstanceId() != selectedBulle.GetInstanceId())
						{
							instance.PlayGlobalSound("Play_world_hover", false);
						}
						this.SelectUI(selectedBulle);
					}
				}
			}
			if (newI >= 0 && this.uis.Length != 0)
			{
				// The position moves only when the clamped cell is non-null; otherwise SelectUI
				// re-selects the current cell.
				newI = Mathf.Clamp(newI, 0, this.uis.Length - 1);
				newJ = Mathf.Clamp(newJ, 0, this.uis[newI].Length - 1);
				if (this.uis[newI][newJ] != null)
				{
					this.i = newI;
					this.j = newJ;
				}
				this.SelectUI();
			}
		}
	}

	private void SelectUI()
	{
		// A null cell falls back to the first non-null cell in row-major order.
		OverableUI ui = this.uis[this.i][this.j];
		if (ui == null)
		{
			for (int i = 0; i < this.uis.Length; i++)
			{
				for (int j = 0; j < this.uis[i].Length; j++)
				{
					if (this.uis[i][j] != null)
					{
						this.i = i;
						this.j = j;
						ui = this.uis[this.i][this.j];
						break;
					}
				}
				if (ui != null)
				{
					break;
				}
			}
		}
		this.SelectUI(ui);
	}

	private void SelectUI(OverableUI newUI)
	{
		// Null leaves the current hover unchanged.
		if (newUI != null)
		{
			if (this.selectedUI == null)
			{
				newUI.OnOver();
				this.selectedUI = newUI;
			}
			else
			{
				if (this.selectedUI.GetInstanceId() != newUI.GetInstanceId())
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
		// Exact type match, so a subclass of JournalKeyUI also returns null.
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

	/// <summary>
	/// When true, rows are offset and diagonal moves change the row first; otherwise columns are
	/// offset and the column changes first.
	/// </summary>
	private bool offsetRaw;

	private OverableUI selectedUI;

	/// <summary>
	/// When true, leaving the left edge swaps journal browsers instead of moving to bulles.
	/// </summary>
	private bool havePage;

	/// <summary>
	/// Row to return to when moving right from a bulle.
	/// </summary>
	private int previousPos;
}
