// Stand-in for the Rewired input library: a small working replacement, not the real library.
namespace Rewired
{
    public class Keyboard : Controller
    {
        internal Keyboard(Player player) : base("Keyboard", ControllerType.Keyboard, player)
        {
        }
    }
}
