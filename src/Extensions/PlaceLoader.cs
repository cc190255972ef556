/*
 * Loads a scene in two stages, first its asset bundle and then the scene itself, both
 * asynchronously. Loop is called repeatedly: each call advances the bundle wait and, once the
 * bundle is ready, starts the scene load once. Activation can be held back and allowed later with
 * Activate, before or after the scene load has started. Reset reuses the loader for another scene
 * by clearing both requests.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlaceLoader
{
    private string sceneName;
    private bool allowSceneActivation;
    private LoadSceneMode loadSceneMode;

    /// <summary>
    /// Null until a bundle load is started; remains null when the bundle was already loaded.
    /// </summary>
    private AssetBundleCreateRequest bundleRequest;
    /// <summary>
    /// Started once; its non-null value stops Loop from starting the scene load again.
    /// </summary>
    private AsyncOperation sceneRequest;

    public PlaceLoader(string newSceneName, bool newAllowSceneActivation, LoadSceneMode newLoadSceneMode)
    {
        Reset(newSceneName, newAllowSceneActivation, newLoadSceneMode);
    }

    public void Reset(string newSceneName, bool newAllowSceneActivation, LoadSceneMode newLoadSceneMode)
    {
        sceneName = newSceneName;
        allowSceneActivation = newAllowSceneActivation;
        loadSceneMode = newLoadSceneMode;
        bundleRequest = null;
        sceneRequest = null;
    }

    // Starts the load of the scene bundle if needed, true while it is loading
    public bool WaitBundleLoad()
    {
        AssetBundleController assetBundleController = AssetBundleController.GetInstance();
        // Bundles are named after the scene in lower case.
        string bundleName = sceneName.ToLower();

        if(bundleRequest == null)
        {
            // A bundle already known to the controller needs no load, and the scene can start at
            // once.
            if(assetBundleController.IsAssetBundleLoaded(bundleName))
            {
                return false;
            }
            bundleRequest = assetBundleController.LoadAssetBundleAsync(bundleName);
        }

        if(!bundleRequest.isDone)
        {
            return true;
        }

        // Registers the loaded bundle with the controller, unless it was registered while this
        // request was running.
        if(!assetBundleController.IsAssetBundleLoaded(bundleName))
        {
            assetBundleController.AddLoadedAssetBundle(bundleRequest.assetBundle);
        }
        return false;
    }

    public void Loop()
    {
        // The bundle wait is polled only until the scene request exists; from then on Loop does
        // nothing.
        if(sceneRequest == null && !WaitBundleLoad())
        {
            sceneRequest = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
            // With activation off, the scene loads but waits for Activate before it is shown.
            sceneRequest.allowSceneActivation = allowSceneActivation;
        }
    }

    public void Activate()
    {
        // Also stored, so a scene request created later by Loop starts already allowed.
        allowSceneActivation = true;
        if(sceneRequest != null)
        {
            sceneRequest.allowSceneActivation = true;
        }
    }

    public string GetSceneName()
    {
        return sceneName;
    }
}
