using UnityEngine;

/**
 * Class handling the journal reference on the player
 */
public class PlayerJournal : MonoBehaviour {
	/**
	 * Initialization of the object
	 */
	public void Init() {
		// The journal starts hidden in the hand.
		Hide();
	}

	/**
	 * Display the journal in player's hand
	 */
	public void Show() {
		// Deactivating before reactivating makes Unity run the enable-time behaviour again, even
		// if the journal is already shown.
		if(gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
	}

	/**
	 * Called by animaiton when the player can open the inventory
	 */
	public void OpenJournal() {
		GameController.GetInstance().GetJournal().AutoOpenJournal();
	}

	/**
	 * Hide the journal in the hand
	 */
	public void Hide() {
		gameObject.SetActive(false);
	}
}
