/*
 * Loading screen that starts the main scene. In Start, when a demo end screen is assigned and the
 * platform's demo rune count is 0 or more, it shows that screen instead of the loader animation.
 * It also prepares additive loaders for the main scene and the title scene and starts loading the
 * common bundles. TryLaunchGame activates the main scene once the end screen is gone, the main
 * bundle no longer waits and the common bundles are loaded; end ensures this happens at most once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadScreen : AbstractGameLauncher {
    public Animator loader;
    public DemoEndScreen demoEndScreen;
    public Camera cam;

    private PlaceLoader mainSceneLoader;
    private PlaceLoader titleSceneLoader;
    private bool end;

    public void Start() {
        var assetBundleController = AssetBundleController.TryInstantiate();
        if(demoEndScreen != null && AbstractPlateform.GetCurrentPlateform().GetDemoNbRunes() >= 0) {
            demoEndScreen.Show(cam);
            loader.gameObject.SetActive(false);
        } else {
            if(demoEndScreen != null)
                demoEndScreen.Hide();
            loader.gameObject.SetActive(true);
        }
        mainSceneLoader = assetBundleController.GetMainSceneLoader(false, LoadSceneMode.Additive);
        titleSceneLoader = assetBundleController.AddPlaceLoader(LevelDefinition.TITLE_SCENE_NAME, false, LoadSceneMode.Additive);

        assetBundleController.TryLoadCommonBundles();

        end = false;
    }

    /// <summary>
    /// The end screen runs its own loop while displayed; once it closes, the hidden loader
    /// animation is shown again.
    /// </summary>
    public void Update() {
        if(demoEndScreen != null && demoEndScreen.IsDisplayed()) {
            demoEndScreen.Loop();
        } else if(!loader.gameObject.activeSelf) {
            loader.gameObject.SetActive(true);
        }
    }

    public override void TryLaunchGame() {
        // Every condition must hold in the same call; otherwise the loader only keeps its waiting
        // animation.
        if((demoEndScreen == null || !demoEndScreen.IsDisplayed()) && !end && !mainSceneLoader.WaitBundleLoad() && AssetBundleController.GetInstance().CommonBundlesAreLoaded()) {
            LoadSceneInfos.Create(titleSceneLoader);
            mainSceneLoader.Loop();
            mainSceneLoader.Activate();
            end = true;
        } else {
            loader.SetTrigger("Loop");
        }
    }
}
