// Stand-in for Unity's Scene (engine): not the real library.
namespace UnityEngine.SceneManagement
{
    public sealed class Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }
}
