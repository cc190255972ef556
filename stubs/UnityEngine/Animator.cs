// Stand-in for Unity's Animator (engine): not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // What the animator controller declares; the host fills it, as Unity reads it from the controller asset.
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public float speed = 1;
        // Stand-in only: told of each trigger set, of each integer changed ("name=value"), and with "" when the
        // animator starts playing (its object becomes active), so that the host can play the clip's animation events.
        public static Action<Animator, string> StandInTriggered;
        private int lastFrame = -2;
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> integers = new Dictionary<string, int>();
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            bool changed = GetInteger(name) != value;
            integers[name] = value;
            if (changed)
            {
                StandInTriggered?.Invoke(this, name + "=" + value);
            }
        }

        public int GetInteger(string name)
        {
            integers.TryGetValue(name, out int value);
            return value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        // A trigger stays set until it is reset: the stand-in has no state machine to consume it.
        public bool GetBool(string name)
        {
            bools.TryGetValue(name, out bool value);
            return value;
        }

        public void SetTrigger(string name)
        {
            bools[name] = true;
            StandInTriggered?.Invoke(this, name);
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        // The art's clips are blank: every state has played through at once, so no transition ever lasts.
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        // Turned off, the animator starts again from its first clip when it is turned on.
        internal void StandInRefresh()
        {
            if (!isActiveAndEnabled)
            {
                lastFrame = -2;
            }
        }

        internal override void StandInFrame(float deltaTime)
        {
            if (lastFrame != Time.frameCount - 1)
            {
                StandInTriggered?.Invoke(this, "");
            }
            lastFrame = Time.frameCount;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(1);
        }
    }
}
