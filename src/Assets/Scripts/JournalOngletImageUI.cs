/*
 * Forwards two calls for the language set on this component to the journal: one refreshes that
 * language's tab image, the other opens its popup.
 */
using UnityEngine;

public class JournalOngletImageUI : MonoBehaviour {
	
	public LanguageType language;
	
	public void SwitchImg() {
		GameController instance = GameController.GetInstance();
		instance.GetJournal().GetJournalLanguageUI(language).UpdateOngletImg();
	}
	
	public void EndAnimation() {
		GameController instance = GameController.GetInstance();
		instance.GetJournal().DisplayLanguagePopup(language);
	}
}
