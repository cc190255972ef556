// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
using UnityEngine;

namespace COSML.Components.Keyboard
{
    // With no mod installed no text field ever asks for the keyboard
    public class UIKeyboard : MonoBehaviour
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
