/*
 * Door marker on the travel tab. It is hidden while survivorKey's state is 0, and otherwise shown
 * and pulsing while specialistDoor's state is still 0.
 */
using UnityEngine;




public class TerminalTravelSpecialistDoorUI : MonoBehaviour
{
	//INSPECTOR
	public Animator doorPulseAnimator;
	public AbstractInteractiveLoader survivorKey;
	public AbstractInteractiveLoader specialistDoor;

	//DISPLAY
	public void Display()
	{
		if(survivorKey.GetState() == 0)
		{
			this.gameObject.SetActive(false);
			return;
		}

		this.gameObject.SetActive(true);
		if(specialistDoor.GetState() == 0)
		{
			doorPulseAnimator.SetTrigger("Pulse");
		}
	}
}
