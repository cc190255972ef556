using UnityEngine;

 public class PNJSynchronizerTrigger : MonoBehaviour
{
	public PNJ[] pnjs;
	private bool triggered;

	public void Reset()
	{
		this.triggered = false;
	}

	public bool IsTriggered()
	{
		return this.triggered;
	}

	public void OnTriggerStay(Collider other)
	{
		PNJ component = other.GetComponent<PNJ>();
		if (component == null)
		{
			PnjCollider component2 = other.GetComponent<PnjCollider>();
			if (component2 != null)
			{
				component = component2.pnj;
			}
		}

		if (component != null)
		{
			foreach(PNJ p in this.pnjs)
			{
				if (component.GetInstanceID() == p.GetInstanceID())
				{
					this.triggered = true;
					return;
				}
			}
		}
	}
}
