// Stand-in for the Rewired input library: a small working replacement, not the real library.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        public readonly ControllerHelper controllers;

        private readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>();
        private readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal Player()
        {
            controllers = new ControllerHelper(this);
        }

        public bool GetButton(string actionName)
        {
            return buttons.TryGetValue(actionName, out ButtonState state) && (state.held || state.downFrame == Time.frameCount);
        }

        public bool GetButtonDown(string actionName)
        {
            return buttons.TryGetValue(actionName, out ButtonState state) && state.downFrame == Time.frameCount;
        }

        public bool GetAnyButtonDown()
        {
            foreach (ButtonState state in buttons.Values)
            {
                if (state.downFrame == Time.frameCount)
                    return true;
            }
            return false;
        }

        public float GetAxis(string actionName)
        {
            return axes.TryGetValue(actionName, out float value) ? value : 0f;
        }

        public Vector2 GetAxis2D(string xActionName, string yActionName)
        {
            return new Vector2(GetAxis(xActionName), GetAxis(yActionName));
        }

        // Input read at the start of the next frame, as Rewired samples its devices once per frame
        internal void Press(string actionName, Controller from)
        {
            if (!buttons.TryGetValue(actionName, out ButtonState state))
            {
                state = new ButtonState();
                buttons[actionName] = state;
            }
            if (!state.held)
            {
                state.held = true;
                state.downFrame = Time.frameCount + 1;
            }
            controllers.lastActive = from;
        }

        /// <summary>
        /// This method is not in Rewired. Releasing leaves downFrame as it is, so a press and a
        /// release within one frame still read as down on the next frame.
        /// </summary>
        internal void Release(string actionName, Controller from)
        {
            if (buttons.TryGetValue(actionName, out ButtonState state))
            {
                state.held = false;
            }
            controllers.lastActive = from;
        }

        /// <summary>
        /// This method is not in Rewired. The value stays until it is set again, and a zero value
        /// leaves the last active controller unchanged.
        /// </summary>
        internal void SetAxis(string actionName, float value, Controller from)
        {
            axes[actionName] = value;
            if (value != 0f)
                controllers.lastActive = from;
        }

        private class ButtonState
        {
            public bool held;
            public int downFrame = -1;
        }

        public class ControllerHelper
        {
            public readonly Keyboard Keyboard;
            public readonly Mouse Mouse;

            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal Controller lastActive;

            internal ControllerHelper(Player player)
            {
                Keyboard = new Keyboard(player);
                Mouse = new Mouse(player);
            }

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public Controller GetLastActiveController()
            {
                return lastActive;
            }
        }
    }
}
