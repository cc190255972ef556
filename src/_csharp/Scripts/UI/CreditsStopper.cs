using UnityEngine;

//<summary>
//Stopper credits script
//</summary>
public class CreditsStopper : MonoBehaviour {
	//<summary>
	//Manage behaviour
	//</summary>
	public void Loop() {
		GameController gameController = GameController.GetInstance();

		// If load UI is displayed
		if (gameController.GetUIController().loadUI.gameObject.activeSelf) {
			return;
		}

		// The stop button is visible only while a click is held, and hides when it is released.
		if (gameObject.activeSelf) {
			// If click is stopped => deactive stop button
			if (! gameController.GetInputsController().IsOnClic()) {
				gameObject.SetActive(false);
			}
		} else {
			// If click is veryfied => active stop button
			if (gameController.GetInputsController().IsOnClic()) {
				gameObject.SetActive(true);
			}
		}
	}

	//<summary>
	//End credits
	//</summary>
	public void StopCredits() {
		// Launching the load UI is what ends the credits.
		GameController.GetInstance().GetUIController().loadUI.Launch(true);
	}
}
