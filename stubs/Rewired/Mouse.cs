// Stand-in for the Rewired input library: a small working replacement, not the real library.
using UnityEngine;

namespace Rewired
{
    public class Mouse : Controller
    {
        public Vector2 screenPosition { get; private set; }

        internal Mouse(Player player) : base("Mouse", ControllerType.Mouse, player)
        {
        }

        public void StandInMove(Vector2 position)
        {
            screenPosition = position;
            player.controllers.lastActive = this;
        }
    }
}
