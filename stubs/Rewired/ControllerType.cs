// Stand-in for the Rewired input library: a small working replacement, not the real library.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }
}
