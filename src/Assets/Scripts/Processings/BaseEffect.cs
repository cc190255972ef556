using UnityEngine;

/**
 * Class generalizing a post processing effect
 */
public class BaseEffect : MonoBehaviour {
	protected Camera mainCamera;
	protected Material effectMat;
	
	/**
	 * Initialize the effect
	 * newEffetMat : Base material from the renderer
	 */
	protected void Init(Material newEffetMat) {
		mainCamera = GetComponent<Camera>();
		// The copy keeps changes made by this effect off the shared material asset.
		effectMat = new Material(newEffetMat);
	}

	/**
	 * Is the screen resoution high for "very high"
	 */
	public static bool IsVeryHighResolution() {
		// Thresholds are screen heights in pixels. For example, 1080 counts as high but not very
		// high.
		return Screen.height > 2000;
	}

	/**
	 * Is the screen resoution high for "high" and "very  high"
	 */
	public static bool IsHighResolution() {
		return Screen.height > 800;
	}
}
