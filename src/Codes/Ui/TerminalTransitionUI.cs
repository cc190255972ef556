/*
 * Transition overlay: Launch activates the hidden object, or refires its Launch trigger when it is
 * already shown and its animator is active and enabled.
 */
using UnityEngine;
using UnityEngine.UI;




public class TerminalTransitionUI : MonoBehaviour
{
	Animator animator;

	//INIT
	public void Init()
	{
		gameObject.SetActive(true);
		// The object is made active just long enough to fetch the Animator, then hidden.
		animator = GetComponent<Animator>();
		gameObject.SetActive(false);
	}
	
	//OPEN / CLOSE
	public void Launch()
	{
		if(gameObject.activeSelf)
		{
			if(animator.isActiveAndEnabled)
			{
				animator.SetTrigger("Launch");
			}
		}
		else
		{
			gameObject.SetActive(true);
		}
	}
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
