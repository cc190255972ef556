/*
 * Drives the dialogue panel of a terminal. It keeps an index of the speech the player must
 * translate next, lays out the recent speeches in a left and a right bubble column, picks the
 * keyboard language for that speech, and shows the one pnj link whose index matches the terminal
 * number. Resume loads a terminal definition and reads the saved progress from its interactive,
 * and Display rebuilds everything from that index. Rune input goes to the bubble holding the
 * current speech; OnValidEnd advances the index, saves it and redraws, and once the definition
 * reports its end it starts the link solving sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class TerminalLinkUI : MonoBehaviour, IEnumerable<BulleTradUI>
{
	//INSPECTOR
	public TerminalBulleUI[]	bullesLeft;
	public TerminalBulleUI[]	bullesRight;
	public TerminalLinkPnjsUI[]	pnjsLinks;
	public GameObject			parasites;

	//ATTRIBUTES
	bool						selected;
	TerminalDefinition			terminalDef;
	TerminalInteractive			terminalInteractive;
	TerminalBulleUI				overedBulle;
	/// <summary>
	/// Index into terminalDef.speechs of the speech to translate now; it is the interactive's saved
	/// state minus one and can reach speechs.Length once every speech is done.
	/// </summary>
	int							overed;
	TerminalLinkPnjsUI			currentPnjLink;
	LanguageType				language;
	/// <summary>
	/// Seconds left in the link solving pause started by OnValidEnd; IsOnAnimation stays true while
	/// it is positive, and Display resets it to zero.
	/// </summary>
	float						needSolveLinkTimeLeft;


	//INIT
	public void Init()
	{
		this.selected = false;

		// The object is active only while the children run Init, then hidden again so the panel
		// starts closed.
		this.gameObject.SetActive(true);
		foreach(TerminalBulleUI terminalBulle in bullesLeft)
			terminalBulle.Init();
		foreach(TerminalBulleUI terminalBulle in bullesRight)
			terminalBulle.Init();
		foreach(TerminalLinkPnjsUI terminalPnjLink in pnjsLinks)
			if(terminalPnjLink != null)
				terminalPnjLink.Init();
		this.gameObject.SetActive(false);

		this.currentPnjLink = null;
		this.overedBulle = null;
		this.overed = 0;
		this.language = LanguageType.DEVOTS;
	}
	
	public void Resume(TerminalDefinition newTerminalDef, TerminalInteractive newTerminalInteractive)
	{
		this.terminalDef = newTerminalDef;
		this.terminalInteractive = newTerminalInteractive;
		// The parasites overlay shows only for a terminal with no speech lines that has not
		// reached its end.
		this.parasites.SetActive(this.terminalDef.GetSpeechLines().Length==0 && !this.terminalDef.IsEnd());

		this.RefreshState();
		this.Display(false, false);
	}

	public void OnOpen()
	{
		GameController.GetInstance().GetUIController().terminalKeyboardsUI.OnOpen();
	}

	public void RefreshState()
	{
		if(this.terminalInteractive == null)
		{
			this.overed = 0;
			return;
		}

		// The saved state is one above overed: state 3 gives overed 2. OnValidEnd writes overed +
		// 1 back, which keeps the two in step.
		this.overed = this.terminalInteractive.GetState()-1;
	}

	public void Display(bool newSelected, bool onResume)
	{
		TerminalKeyboardsUI terminalKeyboardsUI = GameController.GetInstance().GetUIController().terminalKeyboardsUI;

		this.selected = newSelected;

		// Because the timer is cleared here, OnValidEnd must set it only after calling Display.
		this.needSolveLinkTimeLeft = 0;

		this.gameObject.SetActive(this.selected);
		if(this.selected && this.terminalInteractive != null)
		{
			bool firstBullLeft = true;
			bool firstBullRight = true;
			int maxIdUsefullyBullLeft = -1;
			int maxIdUsefullyBullRight = -1;

			// The scan starts at the current speech, clamped into the array. interuptionId
			// defaults to the last speech and becomes the last index of the run of same-side
			// speeches starting there. Example: with sides left, left, right and overed 0,
			// speeches 0 and 1 match and 1 and 2 differ, so interuptionId is 1 and speech 2 is not
			// shown yet.
			int firstDisplayedbulleId = Mathf.Clamp(this.overed, 0, this.terminalDef.speechs.Length-1);
			int interuptionId = Mathf.Max(firstDisplayedbulleId, this.terminalDef.speechs.Length-1);
			for(int s=firstDisplayedbulleId;s<this.terminalDef.speechs.Length-1;s++)
			{
				if(this.terminalDef.speechs[s].rightSpeaking != this.terminalDef.speechs[s+1].rightSpeaking)
				{
					interuptionId = s;
					break;
				}
			}


			this.overedBulle = null;
			// Row i shows speech interuptionId - i, so row 0 holds the newest shown speech and
			// higher rows go back in time, and a row with a negative id is hidden.
			// maxIdUsefullyBullLeft keeps the highest row whose Resume returned true, and only
			// that row shows its trait.
			for(int i=0;i<this.bullesLeft.Length;i++)
			{
				TerminalBulleUI bulleLeft = this.bullesLeft[i];
				int bulleId = interuptionId-i;
				if(bulleId >= 0)
				{
					if(bulleLeft.Resume(this.terminalDef, bulleId, false, firstBullLeft, bulleId==this.overed, bulleId<this.overed, interuptionId))
					{
						firstBullLeft = false;
						maxIdUsefullyBullLeft = i;
						if(bulleId == this.overed)
							this.overedBulle = bulleLeft;
					}
				}
				else
				{
					bulleLeft.Hide();
				}
			}
			for(int i=0;i<this.bullesLeft.Length;i++)
				this.bullesLeft[i].trait.gameObject.SetActive(maxIdUsefullyBullLeft==i);

			// Same layout for the right column. If both columns accept the current speech, the
			// right bubble becomes overedBulle because it is assigned last.
			for(int i=0;i<this.bullesRight.Length;i++)
			{
				TerminalBulleUI bulleRight = this.bullesRight[i];
				int bulleId = interuptionId-i;
				if(bulleId >= 0)
				{
					if(bulleRight.Resume(this.terminalDef, bulleId, true, firstBullRight, bulleId==this.overed, bulleId<this.overed, interuptionId))
					{
						firstBullRight = false;
						maxIdUsefullyBullRight = i;
						if(bulleId == this.overed)
							this.overedBulle = bulleRight;
					}
				}
				else
				{
					bulleRight.Hide();
				}
			}
			for(int i=0;i<this.bullesRight.Length;i++)
				this.bullesRight[i].trait.gameObject.SetActive(maxIdUsefullyBullRight==i);


			// The keyboard language follows the side of the current speech: languageA for a right
			// speaker and languageB otherwise. Past the last speech there is nothing to type, so
			// the keyboard is hidden.
			if(this.overed < this.terminalDef.speechs.Length)
			{
				if(this.terminalDef.speechs[this.overed].rightSpeaking)
					this.language = this.terminalDef.languageA;
				else
					this.language = this.terminalDef.languageB;
				terminalKeyboardsUI.Show(this.language, true);
			}
			else
			{
				terminalKeyboardsUI.Hide(false);
			}


			this.currentPnjLink = null;
			// Only the entry at index terminalNumero is shown. It gets the current speech, or null
			// when there are no speeches or all have been translated. Every other non-null entry
			// is hidden.
			for(int i=0;i<this.pnjsLinks.Length;i++)
			{
				TerminalLinkPnjsUI pnjLink = this.pnjsLinks[i];
				if(pnjLink != null)
				{
					if(this.currentPnjLink == null && i == this.terminalInteractive.terminalNumero)
					{
						if(this.terminalDef.speechs.Length > 0)
						{
							if(this.overed < this.terminalDef.speechs.Length)
							{
								pnjLink.Show(this.terminalDef, this.terminalDef.speechs[this.overed], this.IsEnd(), onResume);
							}
							else
							{
								pnjLink.Show(this.terminalDef, null, this.IsEnd(), onResume);
							}
						}
						else
						{
							pnjLink.Show(this.terminalDef, null, this.IsEnd(), onResume);
						}
						this.currentPnjLink = pnjLink;
					}
					else
					{
						pnjLink.Hide();
					}
				}
			}
		}
		else
		{
			// When the panel is deselected or has no interactive, every bubble, the keyboard and
			// every pnj link are hidden.
			foreach(TerminalBulleUI bulleLeft in this.bullesLeft)
				bulleLeft.Hide();
			foreach(TerminalBulleUI bulleRight in this.bullesRight)
				bulleRight.Hide();
			terminalKeyboardsUI.Hide(false);
			foreach(TerminalLinkPnjsUI pnjLink in this.pnjsLinks)
				if(pnjLink != null)
					pnjLink.Hide();
		}
	}


	//SELECTION
	public bool IsSelected()
	{
		return this.selected;
	}


	//CLIC
	public void EnterRune(RuneData runeData)
	{
		if(this.overedBulle != null)
			this.overedBulle.EnterRune(runeData);
	}
	public bool CanEnterRune()
	{
		return this.overedBulle != null;
	}


	//LOOP
	public void Loop()
	{
		if(this.selected)
		{
			GameController.GetInstance().GetUIController().terminalKeyboardsUI.Loop();
			if(this.currentPnjLink != null)
				this.currentPnjLink.Loop();

			// Counts down the pause that OnValidEnd sets at the end of the dialogue.
			if(this.needSolveLinkTimeLeft > 0)
			{
				this.needSolveLinkTimeLeft -= Time.deltaTime;
			}
		}
	}


	//LATE LOOP
	public void LateLoop()
	{
		if(this.selected)
		{
			foreach(TerminalBulleUI bulleLeft in this.bullesLeft)
				bulleLeft.LateLoop();
			foreach(TerminalBulleUI bulleRight in this.bullesRight)
				bulleRight.LateLoop();
		}
	}


	//VALID END
	public void OnValidEnd()
	{
		if(this.overedBulle != null)
		{
			this.overedBulle.OnValidEnd();
			// Moves to the next speech and saves it as state overed + 1, the inverse of
			// RefreshState.
			this.overed ++;

			if(this.terminalInteractive != null)
			{
				this.terminalInteractive.ForceState(this.overed+1, false);
				this.terminalInteractive.Save();
			}

			// Display must run before the timer is set, because it resets needSolveLinkTimeLeft to
			// zero.
			this.Display(true, false);


			// At the end, achievements are refreshed, the Lien stinger plays, the panel stays busy
			// for solveLinkTime seconds and the terminal UI solves the link.
			if(this.IsEnd())
			{
				GameController controller = GameController.GetInstance();
				controller.GetUIController().GetTerminalUI().RefreshLinkAchivements();
				controller.GetPlaceController().PlayStringer("Lien");
				this.needSolveLinkTimeLeft = this.terminalDef.solveLinkTime;
				controller.GetUIController().GetTerminalUI().SolveLink(this.terminalDef);
			}
		}
	}
	public void OnUnvalidEnd()
	{
		if(this.overedBulle != null)
			this.overedBulle.OnUnvalidEnd();
	}


	//ANIMATION
	public bool IsOnAnimation()
	{
		GameController controller = GameController.GetInstance();
		// Busy while the current bubble or the keyboard animates, or while the link solving pause
		// runs.
		return this.overedBulle != null && this.overedBulle.IsOnAnimation() ||
			controller.GetUIController().terminalKeyboardsUI.IsOnAnimation() ||
			this.needSolveLinkTimeLeft > 0;
	}


	//TRIGGERS
	public void TryTrigger()
	{
		if(this.currentPnjLink != null)
			this.currentPnjLink.TryTrigger();
	}


	//LANGUAGE
	public TerminalLanguageUI GetCurentTerminalLanguageUI()
	{
		GameController controller = GameController.GetInstance();
		return controller.GetUIController().terminalKeyboardsUI.GetCurrentTerminalLanguage();
	}


	//ENUMERATOR
	public IEnumerator<BulleTradUI> GetEnumerator()
	{
		// Yields at most one item per row, up to the longer column: the left bubble's trad when
		// that object is active, else the right one's. A row with neither active yields nothing.
		for(int i=0;i<Mathf.Max(this.bullesLeft.Length, this.bullesRight.Length);i++)
		{
			if(i < this.bullesLeft.Length && this.bullesLeft[i].gameObject.activeSelf)
				yield return this.bullesLeft[i].trad;
			else if(i < this.bullesRight.Length && this.bullesRight[i].gameObject.activeSelf)
				yield return this.bullesRight[i].trad;
		}
	}
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	//END
	public bool IsEnd()
	{
		return this.terminalDef.IsEnd();
	}


	//BULLE
	public TerminalBulleUI GetCurrentBulle()
	{
		// Scans rows from 0. A row whose validateurAnimator object is active returns that bubble.
		// The first row with both bubbles inactive returns the bubble of the row above, left if
		// active else right, or bullesLeft[0] for row 0. With no match it falls back to
		// bullesLeft[overed] when in range. It indexes bullesRight with left indices, so
		// bullesRight must be at least as long.
		for(int i=0;i<this.bullesLeft.Length;i++)
		{
			if(!this.bullesLeft[i].gameObject.activeSelf &&
				!this.bullesRight[i].gameObject.activeSelf)
			{
				if(i == 0)
					return this.bullesLeft[0];
				else if(this.bullesLeft[i-1].gameObject.activeSelf)
					return this.bullesLeft[i-1];
				else
					return this.bullesRight[i-1];
			}

			if(this.bullesLeft[i].validateurAnimator.gameObject.activeSelf)
			{
				return this.bullesLeft[i];
			}
			else if(this.bullesRight[i].validateurAnimator.gameObject.activeSelf)
			{
				return this.bullesRight[i];
			}
		}

		if(this.overed >= 0 && this.overed < this.bullesLeft.Length)
			return this.bullesLeft[this.overed];
		else
			return null;
	}


	//BULLE
	public int GetBulleToSelect()
	{
		// Counts rows with at least one active bubble and subtracts that from overed: overed 5
		// with 2 active rows gives 3.
		int nbrOfBulles = 0;
		for(int i=0;i<this.bullesLeft.Length;i++)
		{
			if(this.bullesLeft[i].gameObject.activeSelf ||
				this.bullesRight[i].gameObject.activeSelf)
			{
				nbrOfBulles ++;
			}
		}

		return this.overed - nbrOfBulles;
	}
}
