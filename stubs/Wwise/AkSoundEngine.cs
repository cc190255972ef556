// Stand-in for the Wwise sound engine: records what the game sends, plays nothing; not the real library.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public record Call(string kind, string name, object value, GameObject gameObject);

    public static readonly List<Call> calls = new List<Call>();

    /// <summary>
    /// Wwise returns a playing ID from PostEvent and a result code from most other calls; here each
    /// method returns void and only appends a Call.
    /// </summary>
    public static void PostEvent(string eventName, GameObject gameObject)
    {
        calls.Add(new Call("PostEvent", eventName, null, gameObject));
    }

    public static void PostTrigger(string triggerName, GameObject gameObject)
    {
        calls.Add(new Call("PostTrigger", triggerName, null, gameObject));
    }

    public static void RegisterGameObj(GameObject gameObject)
    {
        calls.Add(new Call("RegisterGameObj", gameObject.name, null, gameObject));
    }

    public static void UnregisterGameObj(GameObject gameObject)
    {
        calls.Add(new Call("UnregisterGameObj", gameObject.name, null, gameObject));
    }

    public static void SetRTPCValue(string rtpcName, float value, GameObject gameObject)
    {
        calls.Add(new Call("SetRTPCValue", rtpcName, value, gameObject));
    }

    public static void SetRTPCValue(string rtpcName, float value)
    {
        calls.Add(new Call("SetRTPCValue", rtpcName, value, null));
    }

    public static void SetState(string stateGroup, string state)
    {
        calls.Add(new Call("SetState", stateGroup, state, null));
    }

    public static void SetSwitch(string switchGroup, string switchState, GameObject gameObject)
    {
        calls.Add(new Call("SetSwitch", switchGroup, switchState, gameObject));
    }
}
