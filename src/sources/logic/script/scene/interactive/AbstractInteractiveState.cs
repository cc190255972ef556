/*
 * The base for stateful scene objects. Subclasses supply a state value and a state count;
 * OperatedOperation compares another object's state against a value; sound events are posted by
 * index into soundEvents.
 */
using System;
using UnityEngine;

public abstract class AbstractInteractiveState : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty array, so the length checks below have an array to read when none is
    /// assigned.
    /// </summary>
    public string[] soundEvents = new string[0];

    public enum OperadedOperator
    {
        EQUAL,
        DIFFERENT,
        SUPERIOR,
        INFERIOR
    }

    [Serializable]
    public class OperatedOperation
    {
        public AbstractInteractiveState associated;
        public OperadedOperator op;
        public int value;

        /// <summary>
        /// Example: SUPERIOR with value 2 is valid at state 3; EQUAL falls through to the final
        /// equality test.
        /// </summary>
        public bool IsValid()
        {
            int state = associated.GetState();
            switch (op)
            {
                case OperadedOperator.DIFFERENT:
                    return state != value;
                case OperadedOperator.SUPERIOR:
                    return state > value;
                case OperadedOperator.INFERIOR:
                    return state < value;
            }
            return state == value;
        }
    }

    [Serializable]
    public class InteractiveOperation : OperatedOperation
    {
    }

    public abstract int GetState();

    public abstract int GetNbState();

    public abstract bool IsOnAction();

    public virtual bool IsOnAnimation()
    {
        return IsOnAction();
    }

    public void InitSound()
    {
        // Adds at most one AkGameObj, and only when there are events to play.
        if (soundEvents.Length > 0 && GetComponent<AkGameObj>() == null)
        {
            gameObject.AddComponent<AkGameObj>().isEnvironmentAware = false;
        }
    }

    public void PlaySound(int soundId)
    {
        // Out-of-range ids are ignored, and entries that are only whitespace are skipped.
        if (soundId >= 0 && soundId < soundEvents.Length)
        {
            string soundEvent = soundEvents[soundId].Trim();
            if (!soundEvent.Equals(""))
            {
                SoundUtils.PostEvent(soundEvent, gameObject);
            }
        }
    }

    public void PlaySound(SoundStateIdType soundId)
    {
        // The enum's numeric value picks the slot in soundEvents.
        PlaySound((int)soundId);
    }

    public void PlaySound(Sound.SoundType soundType)
    {
        PlaySound((int)soundType);
    }
}
