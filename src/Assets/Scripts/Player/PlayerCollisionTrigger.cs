using UnityEngine;

public class PlayerCollisionTrigger : MonoBehaviour {
	/**
	 * Called when the player collider enter a collision trigger
	 * otherCollider : The collided collider
	 */
	public void OnTriggerEnter(Collider otherCollider) {
		// Entering a trigger is handled the same way as staying in it, so the reaction fires from
		// the very first frame of contact.
		OnTriggerStay(otherCollider);
	}

	/**
	 * Called when the player collider is into a collision trigger
	 * otherCollider : The collided collider
	 */
	public void OnTriggerStay(Collider otherCollider) {
		// Only one reaction runs per call, in priority order: invisible switch, then PNJ (direct
		// or through a PnjCollider), then guard.
		InvisibleSwitch invisibleSwitch = otherCollider.GetComponentInParent<InvisibleSwitch>();
		if(invisibleSwitch != null) {
			invisibleSwitch.Trigger();
			return;
		}

		PNJ pnj = otherCollider.GetComponentInParent<PNJ>();
		if(pnj == null) {
			PnjCollider pnjCollider = otherCollider.GetComponentInParent<PnjCollider>();
			if(pnjCollider != null) {
				pnj = pnjCollider.pnj;
			}
		}
		if(pnj != null) {
			pnj.OnPlayerCollision();
			return;
		}

		Guard guard = otherCollider.GetComponentInParent<Guard>();
		if(guard != null) {
			guard.OnPlayerCollision();
		}
	}
}
