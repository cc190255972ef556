/*
 * Captures the screen into a RenderTexture and passes it to GameController. Textures are cached
 * per resolution, and Init must run first to create the cache. The coroutine waits for the end of
 * the frame so that the capture holds the fully rendered image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JournalScreenShooter : MonoBehaviour {

	private Dictionary<string, RenderTexture> screenShots;

	private bool onScreenShot;
	private RenderTexture screenShot;
	
	public void Init() {
		screenShots = new Dictionary<string, RenderTexture>();
		onScreenShot = false;
	}
	
	private IEnumerator RecordFrame() {
		yield return new WaitForEndOfFrame();
		// A 1920x1080 screen gives the key "1920x1080". After a resize, a new texture is made and
		// the old one stays cached for reuse.
		string key = Screen.width + "x" + Screen.height;
		if (!this.screenShots.TryGetValue(key, out this.screenShot)) {
			this.screenShot = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
			this.screenShots.Add(key, this.screenShot);
		}
		ScreenCapture.CaptureScreenshotIntoRenderTexture(this.screenShot);
		GameController.GetInstance().SetScreenShot(this.screenShot);
	}
	
	public void LaunchScreenShot() {
		// Nothing is started when no GameController instance exists.
		if (GameController.GetInstance() != null) {
			StartCoroutine(RecordFrame());
		}
	}
	
	public void StartScreenShot() {
		onScreenShot = true;
	}

	public void StopScreenShot() {
		onScreenShot = false;
	}
	
	public bool IsOnScreenShot() {
		return onScreenShot;
	}
	
	public RenderTexture GetScreenShot() {
		return screenShot;
	}
}
