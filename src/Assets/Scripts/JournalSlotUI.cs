/*
 * Holds one rune slot on a journal page and its state: 0 for empty, 1 for assigned, 2 for
 * validated. Select and Unselect change the rune and keep the journal language UI's key assignment
 * in step, and Valid moves the slot to validated. The slot Animator receives State and WaitLinked
 * whenever it is active. Init must run first, because it fetches the Animator and copies the
 * journal's slot sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalSlotUI : MonoBehaviour {
	
	public Image slotImg;
	public Image runeAssignImg;
	public Image runeValidImg;
	
	public int runeId;
	public LanguageType language;
	public Animator overAnimator;
	public JournalLookRune lookRunes;
	
	private RuneData runeData;
	private Animator slotAnimator;
	private int state;
	
	public Sprite slotEmpty;
	public Sprite slotAssign;
	public Sprite slotValid;
	public Sprite slotLinked;
	
	public void Init(Journal journal) {
		runeData = null;
		runeAssignImg.enabled = false;
		runeValidImg.enabled = false;
		slotImg.enabled = true;
		slotAnimator = GetComponent<Animator>();
		state = 0;
		slotAnimator.enabled = false;
		slotEmpty = journal.slotEmpty;
		slotAssign = journal.slotAssign;
		slotValid = journal.slotValid;
		slotLinked = journal.slotLinked;
		slotImg.sprite = slotEmpty;
	}
	
	/// <summary>
	/// Reapplies the sprite for the stored state with the animator disabled; a validated linked
	/// rune whose partner is not yet translated gets the linked sprite.
	/// </summary>
	public void Resume(bool display) {
		slotAnimator.enabled = false;
		gameObject.SetActive(display);
		switch (state) {
		case 1:
			slotImg.sprite = slotAssign;
			break;
		case 2:
			if (IsLinkedValided()) {
				slotImg.sprite = slotLinked;
			} else {
				slotImg.sprite = slotValid;
			}
			break;
		default:
			slotImg.sprite = slotEmpty;
			break;
		}
	}
	
	/// <summary>
	/// Before Init, slotAnimator is null, so activation pushes nothing.
	/// </summary>
	public void OnEnable() {
		if (slotAnimator != null) {
			slotAnimator.enabled = true;
			slotAnimator.SetBool("WaitLinked", IsLinkedValided());
			slotAnimator.SetInteger("State", state);
		}
	}

	private bool IsLinkedValided() {
		return runeData != null && runeData.GetDefinition().isLinkedRune && !runeData.GetLinkedRune().IsTranslated();
	}
	
	public RuneData GetRuneData() {
		return this.runeData;
	}
	
	public void Select(RuneData newRuneData, bool tryToValidate) {
		// Re-selecting the same rune id does nothing. A different rune first releases the old
		// rune's key and then assigns the new one, passing tryToValidate on.
		if (this.runeData == null || this.runeData.GetId() != newRuneData.GetId()) {
			if (this.runeData != null) {
				GameController.GetInstance().GetJournal().GetJournalLanguageUI(this.runeData.GetLanguageType()).UnassignKey(this.runeData.GetId());
			}
			this.runeData = newRuneData;
			this.runeAssignImg.enabled = true;
			this.runeAssignImg.sprite = this.runeData.GetAssignatedRune();
			this.runeValidImg.enabled = false;
			ChangeState(1);
			GameController.GetInstance().GetJournal().GetJournalLanguageUI(this.runeData.GetLanguageType()).AssignKey(this.runeData.GetId(), this, tryToValidate);
		}
	}
	
	public void Unselect(bool unselectKey) {
		// With unselectKey false the key assignment is left alone, as when the rune has just been
		// moved into another slot.
		if (this.runeData != null && unselectKey) {
			GameController.GetInstance().GetJournal().GetJournalLanguageUI(this.runeData.GetLanguageType()).UnassignKey(this.runeData.GetId());
		}
		this.runeData = null;
		this.runeAssignImg.enabled = false;
		this.runeValidImg.enabled = false;
		ChangeState(0);
	}
	
	public bool Valid() {
		if (this.runeData == null) {
			return false;
		}
		// Returns true only on the transition into validated; an empty or already validated slot
		// returns false.
		if (state == 2) {
			return false;
		}
		ChangeState(2);
		GameController.GetInstance().GetJournal().GetJournalLanguageUI(this.runeData.GetLanguageType()).ValidKey(this.runeData.GetId());
		return true;
	}
	
	public void SwitchRuneType() {
		this.runeAssignImg.enabled = false;
		this.runeValidImg.enabled = true;
		this.runeValidImg.sprite = this.runeData.GetLargeRune();
	}
	
	public void ChangeState(int newState) {
		this.state = newState;
		// The state is stored even when the animator is inactive, and OnEnable pushes it later.
		if (this.slotAnimator.isActiveAndEnabled) { 
			slotAnimator.SetBool("WaitLinked", IsLinkedValided());
			slotAnimator.SetInteger("State", state);
		}
	}
	
	public bool CanValid() {
		// True only when the assigned rune's id equals the slot's expected runeId.
		return this.runeData != null && this.runeData.GetId() == this.runeId;
	}
	
	public bool IsValid() {
		return this.state == 2;
	}

	public bool IsEmpty() {
		return this.runeData == null;
	}
	
	public void StartWrongAnimation() {
		// Enables the animator and pushes the current state before the trigger is set.
		if (!this.slotAnimator.enabled) {
			OnEnable();
		}
		this.slotAnimator.SetTrigger("Wrong");
	}
}
