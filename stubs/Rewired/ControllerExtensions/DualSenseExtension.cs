// Stand-in for the Rewired input library: a small working replacement, not the real library.
using UnityEngine;

namespace Rewired.ControllerExtensions
{
    public class DualSenseExtension
    {
        public Color lightColor { get; private set; }

        public void SetLightColor(Color color)
        {
            lightColor = color;
        }
    }
}
