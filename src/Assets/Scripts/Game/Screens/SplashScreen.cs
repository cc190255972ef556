/*
 * Startup scene that waits on the platform before launching the game. Start begins loading the
 * main scene and the title scene additively, along with the common bundles. Update ends the splash
 * once the platform allows it and shows the EULA if it is not yet accepted. TryLaunchGame
 * activates the main scene only when the splash is over, the EULA is accepted and all bundle loads
 * are done, and the end flag keeps that launch to a single run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : AbstractGameLauncher
{
    public Animator loader;
    public GameObject eula;

    private AbstractPlateform plateform;
    private PlaceLoader mainSceneLoader;
    private PlaceLoader titleSceneLoader;
    private bool splashEnd;
    private bool end;

    public void Start()
    {
        plateform = AbstractPlateform.GetCurrentPlateform();

        AssetBundleController assetBundleController = AssetBundleController.TryInstantiate();
        mainSceneLoader = assetBundleController.GetMainSceneLoader(false, LoadSceneMode.Additive);
        titleSceneLoader = assetBundleController.AddPlaceLoader(LevelDefinition.TITLE_SCENE_NAME, false, LoadSceneMode.Additive);
        assetBundleController.TryLoadCommonBundles();

        eula.SetActive(false);
        splashEnd = false;
        end = false;
    }

    public void Update()
    {
        if(!splashEnd && plateform.CanLaunchGame())
        {
            plateform.OnSplashScreenEnd();
            eula.SetActive(!plateform.IsEulaAccepted());
            splashEnd = true;
        }
    }

    // Accept button of the EULA
    public void AcceptEula()
    {
        plateform.FlagEulaAccepted();
        eula.SetActive(false);
    }

    public override void TryLaunchGame()
    {
        // WaitBundleLoad must return false, meaning the main scene bundle is no longer awaited.
        if(splashEnd && !end && plateform.IsEulaAccepted() && !mainSceneLoader.WaitBundleLoad() && AssetBundleController.GetInstance().CommonBundlesAreLoaded())
        {
            plateform.OnGameLaunched();
            LoadSceneInfos.Create(titleSceneLoader);
            mainSceneLoader.Loop();
            mainSceneLoader.Activate();
            end = true;
        }
        else
        {
            // Until every condition holds, the loader animation gets its "Loop" trigger again.
            loader.SetTrigger("Loop");
        }
    }
}
