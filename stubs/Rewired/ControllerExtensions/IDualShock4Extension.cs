// Stand-in for the Rewired input library: a small working replacement, not the real library.
using UnityEngine;

namespace Rewired.ControllerExtensions
{
    public interface IDualShock4Extension
    {
        void SetLightColor(Color color);
    }
}
