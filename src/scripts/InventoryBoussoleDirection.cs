/*
 * Turns this object around its Y axis to point north relative to the target zone camera, snapping
 * on enable and easing each LateUpdate at directionSpeed; it also tilts boussoleDirection from the
 * camera pitch.
 */
using UnityEngine;

public class InventoryBoussoleDirection : MonoBehaviour {

	public Transform rootDirection; 
	public Transform boussoleDirection;
	public float correctionBoussoleDirection; 
	public float directionSpeed;

	public void OnEnable () {
		this.transform.localEulerAngles = new Vector3(0.0f, this.ComputeNorthAngle(), 0.0f);
	} 

	public void LateUpdate () {

		this.transform.localEulerAngles = new Vector3(0.0f, Mathf.LerpAngle(this.transform.localEulerAngles.y, this.ComputeNorthAngle(), Time.deltaTime * this.directionSpeed), 0.0f); 

	}

	private float ComputeNorthAngle () {

		AbstractZoneCamera zone = GameController.GetInstance ().GetCameraController ().GetTargetZone ();
		if (zone == null) {
			return 0;
		} else {
			Vector3 rotation = zone.GetEulerCameraRotation ();

			// Pitch 30 with correction 10 gives -40; a negative remainder clamps to 0.
			this.boussoleDirection.localEulerAngles = new Vector3 (-Mathf.Clamp ((rotation.x + this.correctionBoussoleDirection) % 360.0f, 0, 90), 0, 0);

			return 180 - rotation.y - this.rootDirection.localEulerAngles.y;
		}

	}

}
