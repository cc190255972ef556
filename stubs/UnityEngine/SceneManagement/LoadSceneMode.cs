// Stand-in for Unity's LoadSceneMode (engine): not the real library.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
