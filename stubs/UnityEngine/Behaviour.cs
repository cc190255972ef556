// Stand-in for Unity's Behaviour (engine): not the real library.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }
}
