// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
using UnityEngine;

namespace COSML.Components.Toast
{
    // With no mod installed there is never a toast to show
    public class UIToast : MonoBehaviour
    {
        public void Init()
        {
            gameObject.SetActive(false);
        }

        public void Loop()
        {
        }

        public void LateLoop()
        {
        }
    }
}
