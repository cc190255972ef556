/*
 * Base for pointer-driven UI elements, identified by their GameObject's instance ID.
 */
using UnityEngine;

public abstract class PointableUI : MonoBehaviour {

	public int GetInstanceId() {
		return this.gameObject.GetInstanceID();
	}

	public abstract void OnPointerEnter();
	public abstract bool ForceCusorOn();
	public abstract bool DisplayToolTip();
}
