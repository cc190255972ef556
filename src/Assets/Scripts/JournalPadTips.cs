/*
 * Shows pad button hints for the journal's assign, annotation and delete actions. The whole panel
 * is hidden for keyboard, and each hint's icon and button are toggled by the flags passed to Loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalPadTips : MonoBehaviour {
	
	public Image assignPicto;
	public Image assignButton;
	public Sprite[] assignIndics;
	public Image annotationPicto;
	public Image annotationButton;
	public Sprite[] annotationIndics;
	public Image deletePicto;
	public Image deleteButton;
	public Sprite[] deleteIndics;
	
	public void Loop(bool displayAssign, bool displayAnnotation, bool displayDelete) {
		InputsController.ControllerType controlerType = GameController.GetInstance().GetInputsController().GetControllerType();
		gameObject.SetActive(controlerType != InputsController.ControllerType.KEYBOARD);
		// Each sprite array is indexed by the controller type's integer value, so it needs an
		// entry for every type. This includes KEYBOARD, because the sprites are still assigned
		// while the panel is hidden.
		assignButton.sprite = assignIndics[(int)controlerType];
		assignPicto.gameObject.SetActive(displayAssign);
		assignButton.gameObject.SetActive(displayAssign);
		annotationButton.sprite = annotationIndics[(int)controlerType];
		annotationPicto.gameObject.SetActive(displayAnnotation);
		annotationButton.gameObject.SetActive(displayAnnotation);
		deleteButton.sprite = deleteIndics[(int)controlerType];
		deletePicto.gameObject.SetActive(displayDelete);
		deleteButton.gameObject.SetActive(displayDelete);
	}
}
