// Infos kept between the launcher scene and the main scene
public static class LoadSceneInfos
{
    private static PlaceLoader startSceneLoader;

    public static void Create(PlaceLoader newStartSceneLoader)
    {
        startSceneLoader = newStartSceneLoader;
    }

    public static PlaceLoader GetStartSceneLoader()
    {
        return startSceneLoader;
    }
}
