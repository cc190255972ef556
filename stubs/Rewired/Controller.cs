// Stand-in for the Rewired input library: a small working replacement, not the real library.
namespace Rewired
{
    public abstract class Controller
    {
        public readonly string name;
        public readonly ControllerType type;

        protected readonly Player player;

        internal Controller(string name, ControllerType type, Player player)
        {
            this.name = name;
            this.type = type;
            this.player = player;
        }

        /// <summary>
        /// Rewired's Controller has no such method; this one hands the press to its player.
        /// </summary>
        public void StandInPress(string actionName)
        {
            player.Press(actionName, this);
        }

        public void StandInRelease(string actionName)
        {
            player.Release(actionName, this);
        }

        public void StandInSetAxis(string actionName, float value)
        {
            player.SetAxis(actionName, value, this);
        }
    }
}
