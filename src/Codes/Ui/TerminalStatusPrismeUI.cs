/*
 * Plays the prism link animation on the status tab. The animator is disabled at rest.
 * LaunchLinkAnimation enables it, fires the given trigger and plays the link sound. EndAnimation
 * disables it again and, if asked at launch, shows the language validation link popup once.
 * IsOnAnimation stays true between those two calls.
 */
using UnityEngine;




public class TerminalStatusPrismeUI : MonoBehaviour
{
	//INSPECTOR
	public Animator prismeAnimator;

	//ATTRIBUTES
	bool onAnimation;
	bool launchPopup;


	//INIT
	public void Init()
	{
		this.Resume();
	}

	public void Resume()
	{
		this.prismeAnimator.enabled = false;
		this.onAnimation = false;
		this.launchPopup = false;
	}

	public void LaunchLinkAnimation(string linkTriggerName, bool newLaunchPopup)
	{
		this.onAnimation = true;
		this.prismeAnimator.enabled = true;
		this.prismeAnimator.SetTrigger(linkTriggerName);
		this.launchPopup = newLaunchPopup;

		GameController controller = GameController.GetInstance();
		controller.PlayGlobalSound("Play_screen_link", false);
	}
	public void EndAnimation()
	{
		this.prismeAnimator.enabled = false;
		this.onAnimation = false;
		if(this.launchPopup == true)
		{
			GameController controller = GameController.GetInstance();
			controller.GetUIController().languageValidationUI.ShowLink();
			this.launchPopup = false;
		}
	}


	//ANIMATION
	public bool IsOnAnimation()
	{
		return this.onAnimation;
	}
}
