// Stand-in for the Rewired input library: a small working replacement, not the real library.
namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; private set; } = new PlayerHelper();

        /// <summary>
        /// Rewired has no such method; this one adds the joystick to player 0 only.
        /// </summary>
        public static Joystick StandInConnectJoystick(string name)
        {
            Player player = players.GetPlayer(0);
            Joystick joystick = new Joystick(name, player);
            player.controllers.joysticks.Add(joystick);
            return joystick;
        }

        public static void StandInDisconnectJoystick(Joystick joystick)
        {
            players.GetPlayer(0).controllers.joysticks.Remove(joystick);
        }

        public static void StandInReset()
        {
            players = new PlayerHelper();
        }

        public class PlayerHelper
        {
            private readonly Player player = new Player();

            public Player GetPlayer(int playerId)
            {
                return playerId == 0 ? player : null;
            }
        }
    }
}
