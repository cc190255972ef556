/*
 * Gathers small helpers for a Unity game: a pool that deals integers without repeats, a serialized
 * list of unique components gathered from a hierarchy, static math and utility functions on the XZ
 * plane, an on-screen debug overlay, a singleton that loads asset bundles and drives scene
 * loaders, a holder of NPC skins, and a demo end screen. Most classes stand alone.
 * AssetBundleController keeps its only instance in a static field that only TryInstantiate sets,
 * so GetInstance returns null until TryInstantiate has run. Its template getters read the bundle
 * requests started by TryLoadCommonBundles and are usable once CommonBundlesAreLoaded returns
 * true. DemoEndScreen runs in the order Show, then Loop each frame, with EndAnimation called
 * between animations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections;
using Rewired;
using Rewired.ControllerExtensions;
using System.Linq;

// Create a 'list' object that can see all possibility after being init for 0 to max value
public class ShuffleInt
{
	/// <summary>
	/// Upper bound (exclusive) of the dealt range; Populate adds 0 to max-1 in ascending order.
	/// </summary>
	private int max;
	/// <summary>
	/// Values not yet dealt in the current cycle. It is refilled only when empty, so it never holds
	/// duplicates.
	/// </summary>
	private List <int> shuffle = new List<int> ();

	public ShuffleInt(int newMax)
	{
		max = newMax;
		Populate ();
	}

	/// <summary>
	/// Picks a random remaining value and removes it, so each value comes out once per cycle.
	/// Random.Range with ints excludes its upper bound, so the index stays within Count. Example
	/// with max 3: 2, 0, 1, then the pool refills.
	/// </summary>
	public int Next()
	{
		if (shuffle.Count <= 0)
			Populate ();

		int rnd = shuffle.ToArray () [UnityEngine.Random.Range(0, shuffle.Count)];
		shuffle.Remove (rnd);
		return rnd;
	}

	/// <summary>
	/// Because Populate adds in ascending order and List.Remove keeps order, the first element is
	/// the smallest value not yet dealt. For example, after 0 has been dealt, First returns 1.
	/// </summary>
	public int First()
	{
		if (shuffle.Count <= 0)
			Populate ();
		
		int firstValue = shuffle.ToArray () [0];
		shuffle.Remove (firstValue);
		return firstValue;
	}

	/// <summary>
	/// Takes a value out of the current cycle without dealing it. Returns false if it was already
	/// dealt. If this empties the pool, the next draw refills it.
	/// </summary>
	public bool Remove(int value)
	{
		return shuffle.Remove (value);
	}

	void Populate()
	{
		for (int i = 0; i < max; i++)
			shuffle.Add (i);
	}
}

/// <summary>
/// Keeps references to components with no duplicates, compared by instance ID. Empty slots are
/// reused before the array grows.
/// </summary>
[System.Serializable]
public class UniqueSortList<T> : IEnumerable<T> where T : MonoBehaviour
{
	#region Variables
	#pragma warning disable 0414
	/// <summary>
	/// Can contain null slots in any position. Scan trims only the trailing ones.
	/// </summary>
	public T[] values;
	#pragma warning restore 0414
	#endregion

	#region Initializations
	public UniqueSortList()
	{
	}
	#endregion
		
	#region General methods
	#region IEnumerable methods
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Skips null slots. Since T is constrained to MonoBehaviour, != uses Unity's operator, so
	/// destroyed components are skipped as well.
	/// </summary>
	public IEnumerator<T> GetEnumerator()
	{
		foreach(T t in values)
		{
			if(t != null)
				yield return t;
		}
	}
	#endregion
	#endregion

	#region Specifics methods
	/// <summary>
	/// Registers every T that GetComponentsInChildren returns for the root, including the root's
	/// own components, unless it is already present. It then trims the trailing run of nulls.
	/// Example: [a, null, b, null, null] becomes [a, null, b]. The inner null stays, and an array
	/// of only nulls becomes empty.
	/// </summary>
	public void Scan(MonoBehaviour rootElement)
	{
		// Init
		if(values == null )
			values = new T[0];

		// Scan and register components
		foreach(T t in rootElement.GetComponentsInChildren<T>())
			if(!Contains(t))
				Add (t);

		// Set nulls values at the end of the list
		bool containsValue = false;
		// Walks from the end. containsValue stops the trimming at the last non-null slot, so only
		// nulls after it are dropped.
		for(int i = values.Length-1 ; i >= 0 ; i--)
		{
			if(!containsValue && values[i] != null)
			{
				if(i != values.Length-1)
				{
					T[] newTab = new T[i+1];
					for(int j=0 ; j < newTab.Length ; j++)
					{
						newTab[j] = values[j];
					}
					values = newTab;
				}
				containsValue = true;
			}
		}
		if(!containsValue)
			values = new T[0];
	}

	/// <summary>
	/// Fills the first null slot, or else grows the array by one and copies every element. It does
	/// not check for duplicates; Scan calls Contains first. values must already be non-null, which
	/// Scan ensures.
	/// </summary>
	public void Add(T element)
	{
		// Search empty cell
		int id = -1;
		for(int i=0 ; i < values.Length ; i++)
		{
			if(values[i] == null)
			{
				id = i;
				break;
			}
		}

		if(id == -1)
		{
			// Resize the table
			T[] temp = new T[values.Length+1];
			for(int j=0 ; j < values.Length ; j++)
			{
				temp[j] = values[j];
			}
			id = values.Length;
			values = temp;
		}
			
		Debug.Log(element + " registered");
		values[id] = element;
	}
		
	/// <summary>
	/// element must be non-null, because its GetInstanceID is called. Null slots are skipped.
	/// </summary>
	public bool Contains(T element)
	{
		foreach(T t in values)
		{
			if(t != null && t.GetInstanceID() == element.GetInstanceID())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null for an index out of range instead of throwing. An index in range can still
	/// return a null slot.
	/// </summary>
	public T Get (int id)
	{
		if(id >= 0 && id < values.Length)
			return values [id];
		
		return null;
	}

	/// <summary>
	/// Gives one entry per slot, so indexes match Get. Null slots appear as "Invalid value".
	/// </summary>
	public string[] GetValues()
	{
		List<string> v = new List<string> ();
		for (int i = 0; i < values.Length; i++)
		{
			if(values[i] != null)
				v.Add (values[i].name);
			else
				v.Add ("Invalid value");
		}
		return v.ToArray ();
	}
	#endregion
}

/// <summary>
/// The 2D helpers work on the XZ plane: a Vector3's x and z become a Vector2's x and y, and height
/// is dropped.
/// </summary>
public class Utils
{
    public static float Angle2D(Vector3 from, Vector3 to)
	{
		return Angle2D (new Vector2(from.x, from.z), new Vector2(to.x, to.z));
	}

	public static float Angle2D(Vector2 from, Vector3 to)
	{
		return Angle2D (from, new Vector2(to.x, to.z));
	}

	public static float Angle2D(Vector3 from, Vector2 to)
	{
		return Angle2D (new Vector2(from.x, from.z), to);
	}

	/// <summary>
	/// Unsigned angle in degrees, from 0 to 180.
	/// </summary>
	public static float Angle2D(Vector2 from, Vector2 to)
	{
		return Vector2.Angle (from, to);
	}

    public static float SignedAngle2D(Vector3 from, Vector3 to)
	{
		return SignedAngle2D (new Vector2(from.x, from.z), new Vector2(to.x, to.z));
	}

	public static float SignedAngle2D(Vector2 from, Vector3 to)
	{
		return SignedAngle2D (from, new Vector2(to.x, to.z));
	}

	public static float SignedAngle2D(Vector3 from, Vector2 to)
	{
		return SignedAngle2D (new Vector2(from.x, from.z), to);
	}

	/// <summary>
	/// Signed angle from -180 to 180, positive counterclockwise.
	/// </summary>
	public static float SignedAngle2D(Vector2 from, Vector2 to)
	{
		return Vector2.SignedAngle (from, to);
	}

	public static float Distance2D(Vector3 from, Vector3 to)
	{
		return Vector2.Distance (new Vector2 (from.x, from.z), new Vector2 (to.x, to.z));
	}

	public static Vector2 To2D(Vector3 vec3D)
	{
		return new Vector2 (vec3D.x, vec3D.z);
	}

	/// <summary>
	/// Puts the vector back on the ground plane with y = 0, reversing To2D apart from the lost
	/// height.
	/// </summary>
	public static Vector3 To3D(Vector2 vec2D)
	{
		return new Vector3 (vec2D.x, 0f, vec2D.y);
	}

    public static Vector3 GetStepDirection(Vector3 forward, float angleStep)
	{
		return GetStepDirection (To2D (forward), angleStep);
	}

	/// <summary>
	/// Snaps forward to the nearest multiple of angleStep measured from +Z. It adds half a step,
	/// wraps negative angles into 0..360, truncates to a step index and rotates Vector2.up by that
	/// amount. Example with step 90: 50 becomes 95, so index 1 gives 90 degrees; -60 becomes 345,
	/// so index 3 gives 270 degrees. The result has length 1.
	/// </summary>
	public static Vector3 GetStepDirection(Vector2 forward, float angleStep)
	{
		float averageVal = Utils.SignedAngle2D (Vector3.forward, forward) + angleStep * 0.5f;
		if (averageVal < 0f)
			averageVal += 360f;
		
		return To3D (Quaternion.Euler(0, 0, (int) (averageVal / angleStep) * angleStep) * Vector2.up);
	}

	public static Vector2 SnapOnAngle(Vector2 direction)
	{
		float angle = Vector2.SignedAngle (Vector2.up, direction);
		if (angle < 0f)
			angle += 360f;
		// Each 45-degree sector snaps its first 11.25 degrees to the sector start and its last
		// 11.25 to the next sector, and stretches the middle linearly. Example: 100 gives 90, 120
		// gives 127.5, 130 gives 135.
		angle = Mathf.Clamp (angle % 45f - 11.25f, 0f, 22.5f) * 2f + (int) (angle / 45f) * 45;
		// Multiplying by direction.magnitude keeps the input's length, so only the angle is
		// snapped.
		return Quaternion.Euler (0, 0, angle) * Vector2.up * direction.magnitude;
	}

	/// <summary>
	/// The point must fall strictly inside the screen and lie within 90 degrees of the camera's
	/// forward. The angle test rejects points behind the camera whose projected x and y can still
	/// land on screen.
	/// </summary>
	public static bool IsSeen(Vector3 worldPosition, Vector3 screenPosition, Camera mainCamera)
	{
		return screenPosition.x > 0f 
			&& screenPosition.y > 0f 
			&& screenPosition.x < Screen.width 
			&& screenPosition.y < Screen.height 
			&& Vector3.Angle(mainCamera.transform.forward, worldPosition - mainCamera.transform.position) <= 90f;
	}

	/// <summary>
	/// Uses the camera held by the GameController singleton.
	/// </summary>
	public static bool IsSeen(Vector3 worldPosition)
	{
		Camera cam = GameController.GetInstance ().GetCameraController ().GetCamera ();
		return IsSeen (worldPosition, cam.WorldToScreenPoint (worldPosition), cam);
	}

	/// <summary>
	/// Encoding.ASCII turns any non-ASCII character into '?' before hashing. The output is 32
	/// uppercase hexadecimal characters.
	/// </summary>
	public static string GetMD5Hash(string input)
	{
		using (MD5 md5Hash = MD5.Create())
		{
			// Convert the input string to a byte array and compute the hash. 
			byte[] data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(input));

			// Create a new Stringbuilder to collect the bytes 
			// and create a string.
			StringBuilder sBuilder = new StringBuilder();

			// Loop through each byte of the hashed data  
			// and format each one as a hexadecimal string. 
			for (int i = 0; i < data.Length; i++)
			{
				sBuilder.Append(data[i].ToString("X2"));
			}

			// Return the hexadecimal string. 
			return sBuilder.ToString();
		}
	}

	/// <summary>
	/// Multiplies localScale component by component up the parent chain to the root. Rotation is
	/// not taken into account.
	/// </summary>
	public static Vector3 ComputeScale(Transform element)
	{
		Vector3 scaleFinal = element.localScale;
		Transform tmp = element;

		while(tmp.parent != null)
		{
			tmp = tmp.parent;
			scaleFinal = new Vector3 (scaleFinal.x * tmp.localScale.x, 
				scaleFinal.y * tmp.localScale.y, 
				scaleFinal.z * tmp.localScale.z);
		}
		return scaleFinal;
	}

	/// <summary>
	/// Damps each Euler component separately with SmoothDampAngle, which handles the wrap at 360.
	/// The caller must keep currentVelocity between calls. When the Euler distance drops below
	/// threshold, it returns target exactly.
	/// </summary>
	public static Quaternion SmoothDampQuaternion(Quaternion current, Quaternion target, ref Vector3 currentVelocity,
												float smoothTime, float maxSpeed, float threshold)
	{
		Vector3 currentEuler = current.eulerAngles;
		Vector3 targetEuler = target.eulerAngles;

		if(Vector3.Distance(currentEuler, targetEuler) < threshold)
			return target;
		
		return Quaternion.Euler (Mathf.SmoothDampAngle (currentEuler.x, targetEuler.x, ref currentVelocity.x, smoothTime, maxSpeed),
								Mathf.SmoothDampAngle (currentEuler.y, targetEuler.y, ref currentVelocity.y, smoothTime, maxSpeed),
								Mathf.SmoothDampAngle (currentEuler.z, targetEuler.z, ref currentVelocity.z, smoothTime, maxSpeed));
	}
}

/// <summary>
/// Debug overlay showing resolution, quality settings, frame rate and the first pad's name.
/// </summary>
public class DebugCanevas : MonoBehaviour
{
	public UnityEngine.UI.Text resolution;
	public UnityEngine.UI.Text optimMode;
	public UnityEngine.UI.Text frameRate;

	/// <summary>
	/// Smoothed frame rate estimate, seeded from the first frame's delta in Start.
	/// </summary>
	private float previousFPS;
	private Player player;
	/// <summary>
	/// Once DisplayException sets this, LateUpdate stops writing, so the error text stays on
	/// screen.
	/// </summary>
	private bool onError;
	private bool displayed;
	/// <summary>
	/// Built in Display and appended to the optimMode text, so it refreshes only at Start and when
	/// the overlay is toggled.
	/// </summary>
	private string padInfos;

	public void Start()
	{
		previousFPS = 1.0f / Time.deltaTime;
		player = null;
		onError = false;
		displayed = true;
		Display ();
	}

	/// <summary>
	/// Shows or hides the three texts. When they are shown, it describes only the first joystick of
	/// Rewired player 0 (the loop breaks after one) and which extension it supports.
	/// </summary>
	private void Display()
	{
		resolution.gameObject.SetActive (displayed);
		optimMode.gameObject.SetActive (displayed);
		frameRate.gameObject.SetActive (displayed);

		if(displayed)
		{
			if(player == null)
				player = ReInput.players.GetPlayer(0);

			padInfos = "\n";
			foreach(var joystick in player.controllers.Joysticks)
			{
				padInfos += joystick.name;

				var ds5 = joystick.GetExtension<DualSenseExtension>();
				if (ds5 != null)
				{
					padInfos += " - DualSense Extension available";
				}

				var ds4 = joystick.GetExtension<IDualShock4Extension>();
				if (ds4 != null)
				{
					padInfos += " - DualShock4 Extension available";
				}
				break;
			}
		}
	}

	public void LateUpdate()
	{
		if(!onError)
		{
			GameController controller = GameController.GetInstance ();
			if(controller != null)
			{
				// The toggle works only while the game reports being in game.
				if(controller.IsInGame() && controller.GetInputsController().IsShortcutPrev())
				{
					displayed = !displayed;
					Display ();
				}

				if(displayed)
				{
					if(player == null)
						player = ReInput.players.GetPlayer(0);

					QualityController qualCtrl = controller.GetQualityController ();
					AbstractPlateform plateformCntrl = controller.GetPlateformController();
					if (qualCtrl != null)
					{
						if(controller.IsInGame())
						{
							// D-pad left cycles anti-aliasing and D-pad right cycles shadow
							// resolution, read through Rewired action names.
							if(player.GetButtonDown("DPadLeft"))
								qualCtrl.SwitchAAQuality ();
							else if (player.GetButtonDown("DPadRight"))
								qualCtrl.SwitchShadowResolution ();
						}

						resolution.text = Screen.width.ToString () + "x" + Screen.height.ToString () + " - " + plateformCntrl.GetQualityMode();
						switch(plateformCntrl.GetGenerationLevel())
						{
						case QualityController.GenerationLevel.GEN8_LOW:
							resolution.text += " (Gen8Low)";
							break;
						case QualityController.GenerationLevel.GEN8:
							resolution.text += " (Gen8)";
							break;
						}

						// Exponential smoothing with t taken from deltaTime. At 60 fps unlocked, t
						// is about 0.13, so each frame moves 13% toward the instant rate; with the
						// 30 FPS lock, smoothing is eight times slower.
						if (controller.GetPlateformController().GetOptions().IsLock30FPS())
							previousFPS = Mathf.Lerp (previousFPS, 1.0f / Time.deltaTime, Time.deltaTime);
						else
							previousFPS = Mathf.Lerp (previousFPS, 1.0f / Time.deltaTime, Time.deltaTime * 8.0f);
						
						// Truncates to two decimals, then pads two-digit results: "60" becomes
						// "60.00" and "59.5" becomes "59.50". Other lengths are left as they are.
						string s = ((int)(previousFPS * 100) / 100f).ToString();
						int lenght = s.Length;
						if (lenght == 2)
							s += ".00";
						if (lenght == 4)
							s += "0";
						// Physics rate is the inverse of fixedDeltaTime, for example 0.02 gives
						// 50.
						frameRate.text = s + " FPS\n" + (1.0f / Time.fixedDeltaTime).ToString() + " PHYSIC FPS";

						optimMode.text = "AA : " + qualCtrl.GetAAQuality() + " \\ Shadow : " + qualCtrl.GetShadowResolution().ToString() + padInfos;
					}
				}
			}
		}
	}

	/// <summary>
	/// Without an overlay in the scene, the exception is rethrown. Otherwise the message, exception
	/// text and stack trace go into optimMode, and onError freezes the overlay.
	/// </summary>
	public static void DisplayException(string message, System.Exception e)
	{
		DebugCanevas dC = FindObjectOfType <DebugCanevas> ();
		if (dC == null)
			throw e;
		
		dC.onError = true;
		dC.optimMode.text = message + "\n" + e.Message + "\n" + e.StackTrace;
	}
}

/// <summary>
/// Base for components that start the game through TryLaunchGame.
/// </summary>
public abstract class AbstractGameLauncher : MonoBehaviour
{
    public abstract void TryLaunchGame();
}

/// <summary>
/// Singleton that survives scene loads; it caches asset bundles by name and drives PlaceLoader
/// instances per scene.
/// </summary>
public class AssetBundleController : MonoBehaviour
{
    // STATIC
    public static AssetBundleController GetInstance()
    {
        return staticInstance;
    }

	/// <summary>
	/// Reuses an instance already in the scene, or else creates a new GameObject and marks it
	/// DontDestroyOnLoad. An instance found in the scene is not marked here.
	/// </summary>
	public static AssetBundleController TryInstantiate()
	{
		// Verify existing instance
		if (staticInstance == null)
		{
			staticInstance = FindObjectOfType<AssetBundleController>();
		}

		// Instantiates if not exist
		if (staticInstance == null)
		{
			staticInstance = new UnityEngine.GameObject ("AssetBundleController").AddComponent<AssetBundleController>();
            staticInstance.assetBundles = new Dictionary<string, AssetBundle>();
            staticInstance.placeLoaders = new Dictionary<string, PlaceLoader>();
            DontDestroyOnLoad (staticInstance.gameObject);
		}
        return staticInstance;
	}

    // USEFULL METHODS
    public AssetBundle LoadAssetBundle(string bundleName)
    {
        // The lookup uses bundleName, but AddLoadedAssetBundle stores the bundle under its own
        // name, so the two must match for later calls to hit the cache. A cache miss loads
        // synchronously from StreamingAssets.
        AssetBundle assetBundle;
        if (!assetBundles.TryGetValue(bundleName, out assetBundle))
        {
            // Load assetBundle anyway
            assetBundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.streamingAssetsPath, bundleName));
            AddLoadedAssetBundle(assetBundle);
        }
        return assetBundle;
    }

    /// <summary>
    /// Does not cache; the finished bundle can be registered with AddLoadedAssetBundle.
    /// </summary>
    public AssetBundleCreateRequest LoadAssetBundleAsync(string bundleName)
    {
        return AssetBundle.LoadFromFileAsync(System.IO.Path.Combine(Application.streamingAssetsPath, bundleName));
    }

    public bool IsAssetBundleLoaded(string bundleName)
    {
        return assetBundles.ContainsKey(bundleName);
    }

    public void AddLoadedAssetBundle(AssetBundle assetBundle)
    {
        // Dictionary.Add throws if a bundle with the same name is already registered.
        assetBundles.Add(assetBundle.name, assetBundle);
    }

    // PLACES LOADER
    public PlaceLoader GetMainSceneLoader(bool allowSceneActivation, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
    {
        // Keeps one reusable loader per fixed scene and resets it on each request. These loaders
        // are not in placeLoaders, so Loop and TryLoadInProgress do not drive them.
        if (mainSceneLoader == null)
        {
            mainSceneLoader = new PlaceLoader("Tour", allowSceneActivation, loadSceneMode);
        }
        else
        {
            mainSceneLoader.Reset("Tour", allowSceneActivation, loadSceneMode);
        }
        return mainSceneLoader;
    }

    public PlaceLoader GetReloadSceneLoader(bool allowSceneActivation, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
    {
        if (reloadSceneLoader == null)
        {
            reloadSceneLoader = new PlaceLoader("ReloadScreen", allowSceneActivation, loadSceneMode);
        }
        else
        {
            reloadSceneLoader.Reset("ReloadScreen", allowSceneActivation, loadSceneMode);
        }
        return reloadSceneLoader;
    }

    public PlaceLoader GetDemoSceneLoader(bool allowSceneActivation, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
    {
        if (demoSceneLoader == null)
        {
            demoSceneLoader = new PlaceLoader("DemoScreen", allowSceneActivation, loadSceneMode);
        }
        else
        {
            demoSceneLoader.Reset("DemoScreen", allowSceneActivation, loadSceneMode);
        }
        return demoSceneLoader;
    }

    public PlaceLoader AddPlaceLoader(string sceneName, bool allowSceneActivation, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
    {
        PlaceLoader placeLoader;
        // One loader per scene name: a repeat request resets the existing loader with the new
        // settings.
        if (placeLoaders.TryGetValue(sceneName, out placeLoader))
        {
            placeLoader.Reset(sceneName, allowSceneActivation, loadSceneMode);
        }
        else
        {
            placeLoader = new PlaceLoader(sceneName, allowSceneActivation, loadSceneMode);
            placeLoaders.Add(sceneName, placeLoader);
        }
        return placeLoader;
    }

    public void AddFakePlaceLoader(string sceneName)
    {
        // The null entry counts for HasPlaceLoader, IsEmpty and TryLoadInProgress, but Loop and
        // Activate skip it. Add throws if the name is already present.
        placeLoaders.Add(sceneName, null);
    }

    public bool HasPlaceLoader(string sceneName)
    {
        return placeLoaders.ContainsKey(sceneName);
    }

    public void Loop()
    {
        // On vérifie d'abord si un chargement de bundle est en cours
        foreach (PlaceLoader p in placeLoaders.Values)
        {
            // A single waiting loader skips the whole tick, including loaders that are not
            // waiting.
            if (p != null && p.WaitBundleLoad())
            {
                // On attend la fin d'un chargement de bundle avant de démarrer un autre
                return;
            }
        }

        foreach (PlaceLoader p in placeLoaders.Values)
        {
            if (p != null)
            {
                p.Loop();
            }
        }
    }

    public void TryRemove(string sceneName)
    {
        if (placeLoaders.ContainsKey(sceneName))
        {
            // Dropping the loader here does not unload its scene.
            placeLoaders.Remove(sceneName);
        }

        AssetBundle bundle;
        // Bundles are looked up by the lowercased scene name. UnloadAsync(false) keeps objects
        // already loaded from the bundle alive.
        if (assetBundles.TryGetValue(sceneName.ToLower(), out bundle))
        {
            assetBundles.Remove(sceneName.ToLower());
            bundle.UnloadAsync(false);
        }
    }

    /// <summary>
    /// Activates every real loader. The return value counts fake entries too, so it can be true
    /// with nothing activated.
    /// </summary>
    public bool TryLoadInProgress()
    {
        foreach (PlaceLoader p in placeLoaders.Values)
        {
            if (p != null)
            {
                p.Activate();
            }
        }
        return placeLoaders.Count != 0;
    }

    public bool IsEmpty()
    {
        return placeLoaders.Count == 0;
    }

    // COMMON BUNDLES
    public void TryLoadCommonBundles()
    {
        // Each request starts only once; later calls leave running or finished requests alone.
        if (gameControllerBundle == null) gameControllerBundle = LoadAssetBundleAsync("gamecontroller");
        if (playerBundle == null) playerBundle = LoadAssetBundleAsync("player");
        if (journalBundle == null) journalBundle = LoadAssetBundleAsync("journal");
        if (inventoryBundle == null) inventoryBundle = LoadAssetBundleAsync("inventaire");
        if (terminalBundle == null) terminalBundle = LoadAssetBundleAsync("terminal");
        if (visiocodeBundle == null) visiocodeBundle = LoadAssetBundleAsync("visiocode");
        if (petSkinLoaderBundle == null) petSkinLoaderBundle = LoadAssetBundleAsync("petskinloader");
        if (skinBundles == null) skinBundles = new SkinAssetBundle(this);
    }
    public bool CommonBundlesAreLoaded()
    {
        // The template getters below read request.assetBundle, so they should wait until this
        // returns true.
        return gameControllerBundle != null && gameControllerBundle.isDone &&
                playerBundle != null && playerBundle.isDone &&
                journalBundle != null && journalBundle.isDone &&
                inventoryBundle != null && inventoryBundle.isDone &&
                terminalBundle != null && terminalBundle.isDone &&
                visiocodeBundle != null && visiocodeBundle.isDone &&
                petSkinLoaderBundle != null && petSkinLoaderBundle.isDone &&
                skinBundles != null && skinBundles.BundlesAreLoaded();
    }

    public GameController GetGameControllerTemplate()
    {
        // Each getter loads the prefab asset by name and returns its component without
        // instantiating it.
        return gameControllerBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("GameController").GetComponent<GameController>();
    }

    public PlayerController GetPlayerTemplate()
    {
        return playerBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("Player").GetComponent<PlayerController>();
    }

    public Journal GetJournalTemplate()
    {
        return journalBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("Journal").GetComponent<Journal>();
    }

    public Inventory GetInventoryTemplate()
    {
        return inventoryBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("Inventaire").GetComponent<Inventory>();
    }

    public TerminalUI GetTerminalTemplate()
    {
        return terminalBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("Terminal").GetComponent<TerminalUI>();
    }

    public VisiocodeUI GetVisiocodeTemplate()
    {
        return visiocodeBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("Visiocode").GetComponent<VisiocodeUI>();
    }

    public PetSkinLoader GetPetSkinLoader()
    {
        return petSkinLoaderBundle.assetBundle.LoadAsset<UnityEngine.GameObject>("PetSkinLoader").GetComponent<PetSkinLoader>();
    }

    public PNJSkin GetSkin(PNJSkinType type)
    {
        return skinBundles.GetSkin(type);
    }

    // STATIC METHODS
    public static string GetBundleDirectoryName()
    {
        // Fixed relative folder for bundles on this platform.
        return "CoSBundles/Windows";
    }

    // ATTRIBUTES
    private static AssetBundleController staticInstance;
    /// <summary>
    /// Keyed by AssetBundle.name; TryRemove removes entries by the lowercased scene name.
    /// </summary>
    private Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Values can be null for entries added by AddFakePlaceLoader.
    /// </summary>
    private Dictionary<string, PlaceLoader> placeLoaders = new Dictionary<string, PlaceLoader>();

    // COMMON BUNDLE
    private AssetBundleCreateRequest gameControllerBundle;
    private AssetBundleCreateRequest playerBundle;
    private AssetBundleCreateRequest journalBundle;
    private AssetBundleCreateRequest inventoryBundle;
    private AssetBundleCreateRequest terminalBundle;
    private AssetBundleCreateRequest visiocodeBundle;
    private AssetBundleCreateRequest petSkinLoaderBundle;

    // PLACE LOADER
    private PlaceLoader mainSceneLoader;
    private PlaceLoader reloadSceneLoader;
    private PlaceLoader demoSceneLoader;

    // SKIN SET
    private SkinAssetBundle skinBundles;
}

/// <summary>
/// Holds references set in the inspector for the common prefabs and NPC skins.
/// </summary>
public class BundlePreLoader : MonoBehaviour
{
    public GameController gameController;
    public PlayerController player;
    public Journal journal;
    public Inventory inventory;
    public TerminalUI terminal;
	public VisiocodeUI visiocode;
    public PetSkinLoader petSkinLoader;

    [Header("PNJ SKINS")]
    public PNJSkin devotSkin;
    public PNJSkin enfantSkin;
    public PNJSkin mendiantSkin;
    public PNJSkin guerrierSkin;
    public PNJSkin bardeHommeSkin;
    public PNJSkin bardeFemmeSkin;
    public PNJSkin gardeEliteSkin;
	public PNJSkin monstreSkin;
	public PNJSkin alchimisteSkin;
	public PNJSkin reclusSkin;

    /// <summary>
    /// Maps each skin type to its field. Any type without a case returns devotSkin.
    /// </summary>
    public PNJSkin GetSkin(PNJSkinType type)
    {
        PNJSkin result = devotSkin;
        switch (type)
        {
            case PNJSkinType.DEVOT: result = devotSkin; break;
            case PNJSkinType.ENFANT: result = enfantSkin; break;
            case PNJSkinType.GUERRIER: result = guerrierSkin; break;
            case PNJSkinType.BARDE_FEMME: result = bardeFemmeSkin; break;
            case PNJSkinType.BARDE_HOMME: result = bardeHommeSkin; break;
            case PNJSkinType.MENDIANT: result = mendiantSkin; break;
            case PNJSkinType.GARDE_ELITE: result = gardeEliteSkin; break;
            case PNJSkinType.MONSTRE: result = monstreSkin; break;
            case PNJSkinType.ALCHIMISTE: result = alchimisteSkin; break;
            case PNJSkinType.RECLUS: result = reclusSkin; break;
			default: break;
        }
        return result;
    }
}

/// <summary>
/// End screen of the demo: shows the rune count, then waits for a start input before playing its
/// hide animation.
/// </summary>
public class DemoEndScreen : MonoBehaviour
{
	public I18nText[] i18nTexts;
	public UnityEngine.UI.Text nbRunesText;
	public Animator animator;
	public Cursors cursors;

	private InputsController inputController;
	private bool waitHide;
	private bool onAnimation;

	/// <summary>
	/// Sets up localized texts and a controller with a visible cursor. onAnimation is true so Loop
	/// ignores input until EndAnimation runs.
	/// </summary>
	public void Show(Camera cam)
	{
		AbstractPlateform plateform = AbstractPlateform.GetCurrentPlateform();
		AbstractOptions options = plateform.GetOptions();
		foreach(I18nText i in i18nTexts)
		{
			i.Init(options.i18n, plateform.GetI18nPlateformType());
		}
		nbRunesText.text = plateform.GetDemoNbRunes().ToString() + "/13";

		inputController = plateform.CreateInputController(cursors, cam);
		inputController.DisplayCursor(true);

		waitHide = false;
		onAnimation = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Destroys the GameObject of the current EventSystem, so EventSystem.current must be set when
	/// this runs.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		Destroy(EventSystem.current.gameObject);
		waitHide = false;
		onAnimation = false;
	}

	public bool IsDisplayed()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Once a controller presses start, records end-game info with that controller's type, then
	/// plays "Hide" and sets waitHide so the next EndAnimation hides the screen.
	/// </summary>
	public void Loop()
	{
		if(!onAnimation)
		{
			InputsController ic = inputController.GetStartInputsController();
			if(ic != null)
			{
				AbstractPlateform.GetCurrentPlateform().SetEndGameInfos(-1, ic.GetControllerType());
				waitHide = true;
				onAnimation = true;
				animator.SetTrigger("Hide");
			}
		}
	}

	/// <summary>
	/// After the hide animation it calls Hide. After any other animation it only re-enables input
	/// handling in Loop.
	/// </summary>
	public void EndAnimation()
	{
		if(waitHide)
		{
			Hide();
		}
		else
		{
			onAnimation = false;
		}
	}
}
