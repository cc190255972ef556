/*
 * Animates one pnj in a terminal dialogue, on the side given by isRight. Show gets both sides'
 * trigger names and which side is speaking. The speaking pnj fires its trigger at once and waits
 * for EndAction; the listening one holds a changed trigger until TryTrigger. EndAction then
 * notifies the link UI through its TryTrigger. A repeated trigger is not replayed; instead a flag
 * lets TryForceEndAction end the action without animating.
 */
using UnityEngine;
using System.Collections.Generic;




public class TerminalPnj : MonoBehaviour
{
	//INSPECTOR
	public Animator animator;
	public bool isRight;
	public GameObject pnjObject;
	public string[] soundEvents;

	//ATTRIBUTES
	bool waitTrigger;
	bool waitEndAction;
	string nextTrigger;
	List<string> triggers;
	bool needForceEndAction;


	//INIT
	public void Init()
	{
		this.gameObject.SetActive(true);

		this.triggers = new List<string>();
		// Collects the name of every trigger parameter so SetTrigger can clear them all before
		// firing a new one.
		foreach(AnimatorControllerParameter parameter in this.animator.parameters)
		{
			if(parameter.type == AnimatorControllerParameterType.Trigger)
				this.triggers.Add(parameter.name);
		}

		// Adds an AkGameObj only when there are sounds to post from this object and none is
		// attached yet.
		if(this.soundEvents.Length > 0 && this.GetComponent<AkGameObj>() == null)
		{
			this.gameObject.AddComponent<AkGameObj>().isEnvironmentAware = false;
		}

		this.gameObject.SetActive(false);
	}

	public void Show(string triggerA, string triggerB, bool rightSpeaking, bool showObject, bool onResume)
	{
		this.gameObject.SetActive(true);

		if(onResume && this.pnjObject != null)
			this.pnjObject.SetActive(showObject);

		this.needForceEndAction = false;
		if(this.isRight)
		{
			// A trigger counts as changed when its trimmed name differs from the one kept at the
			// last Show; Hide resets that kept name to empty.
			bool triggerChange = !triggerB.Trim().Equals(this.nextTrigger.Trim());
			this.nextTrigger = triggerB.Trim();
			if(rightSpeaking)
			{
				this.waitTrigger = false;
				this.waitEndAction = true;
				if(triggerChange)
				{
					this.SetTrigger(this.nextTrigger);
				}
				else
				{
					this.SetTrigger("");
				}
			}
			else
			{
				// Listener: keeps the new trigger for TryTrigger instead of firing it now.
				this.waitTrigger = triggerChange;
				this.waitEndAction = false;
			}
		}
		else
		{
			bool triggerChange = !triggerA.Trim().Equals(this.nextTrigger.Trim());
			this.nextTrigger = triggerA.Trim();
			if(!rightSpeaking)
			{
				this.waitTrigger = false;
				this.waitEndAction = true;
				if(triggerChange)
				{
					this.SetTrigger(this.nextTrigger);
				}
				else
				{
					this.SetTrigger("");
				}
			}
			else
			{
				this.waitTrigger = triggerChange;
				this.waitEndAction = false;
			}
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
		this.waitTrigger = false;
		this.waitEndAction = false;
		this.nextTrigger = "";
	}

	void SetTrigger(string triggerName)
	{
		// An empty name fires nothing and instead flags the action for TryForceEndAction.
		if(triggerName.Equals(""))
		{
			needForceEndAction = true;
			return;
		}

		// Resetting every trigger first stops a trigger set earlier, and not yet used, from firing
		// after this one.
		foreach(string name in this.triggers)
		{
			if(!triggerName.Trim().Equals(""))
				this.animator.ResetTrigger(name);
		}
		this.animator.SetTrigger(triggerName);
	}

	public void TryForceEndAction()
	{
		if(this.needForceEndAction)
		{
			this.EndAction();
		}
	}


	//END ACTION
	public void EndAction()
	{
		if(this.waitEndAction)
		{
			this.waitEndAction = false;
			needForceEndAction = false;
			GameController.GetInstance().GetUIController().GetTerminalUI().terminalLinkUI.TryTrigger();
		}
	}


	//TRIGGERS
	public void TryTrigger()
	{
		if(this.waitTrigger)
		{
			this.waitTrigger = false;
			this.SetTrigger(this.nextTrigger);
		}
	}


	//ANIMATION
	public bool IsOnAnimation()
	{
		return this.waitEndAction;
	}


	//SHOOW OBJECT
	public void ShowObject()
	{
		if(this.pnjObject != null)
			this.pnjObject.SetActive(true);
	}


	//SOUNDS
	public void PlaySound(int soundId)
	{
		// Out-of-range ids and blank event names are ignored.
		if(soundId >= 0 && soundId < this.soundEvents.Length)
		{
			string soundEvent = this.soundEvents[soundId].Trim();
			if(!soundEvent.Equals(""))
				SoundUtils.PostEvent(soundEvent, this.gameObject);
		}
	}
}
