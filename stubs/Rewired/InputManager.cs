// Stand-in for the Rewired input library: a small working replacement, not the real library.
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
