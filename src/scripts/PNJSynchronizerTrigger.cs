/*
 * Latches triggered to true once any PNJ listed in pnjs stays inside this trigger collider, until
 * Reset clears it.
 */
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
		// The collider may belong to the PNJ itself or to a PnjCollider pointing to it; matching
		// is by instance id.
		PNJ pnj = other.GetComponent<PNJ>();
		if (pnj == null)
		{
			PnjCollider pnjCollider = other.GetComponent<PnjCollider>();
			if (pnjCollider != null)
			{
				pnj = pnjCollider.pnj;
			}
		}

		if (pnj != null)
		{
			foreach(PNJ p in this.pnjs)
			{
				if (pnj.GetInstanceID() == p.GetInstanceID())
				{
					this.triggered = true;
					return;
				}
			}
		}
	}
}
