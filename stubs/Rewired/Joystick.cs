// Stand-in for the Rewired input library: a small working replacement, not the real library.
using Rewired.ControllerExtensions;

namespace Rewired
{
    public class Joystick : Controller
    {
        private readonly object extension;

        // The extension follows the pad model, which Rewired reads from the hardware and shows in the name
        internal Joystick(string name, Player player) : base(name, ControllerType.Joystick, player)
        {
            string model = name.ToUpper().Replace(" ", "");
            if (model.Contains("DUALSENSE"))
                extension = new DualSenseExtension();
            else if (model.Contains("DUALSHOCK4"))
                extension = new DualShock4Extension();
        }

        public T GetExtension<T>() where T : class
        {
            return extension as T;
        }
    }
}
