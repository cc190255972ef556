using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Unity's part: the animation events of the game's clips. The stand-in Animator plays no clip, so when a
// trigger starts one, the host calls the clip's event methods, at the clip's time, on the script that sits on
// the animator's object (or on the object that holds it), as Unity does when the clip reaches its event.
public static class Clips
{
    private struct ClipEvent
    {
        public Type type;
        public string trigger;
        public float time;
        public string method;

        public ClipEvent(Type type, string trigger, float time, string method)
        {
            this.type = type;
            this.trigger = trigger;
            this.time = time;
            this.method = method;
        }
    }

    // trigger "" is the clip that plays when the animator starts, null any other trigger of the type.
    private static readonly ClipEvent[] EVENTS =
    {
        new ClipEvent(typeof(GameLauncher), "", 0.5f, "TryLaunchGame"),
        new ClipEvent(typeof(GameLauncher), "Loop", 0.5f, "TryLaunchGame"),
        new ClipEvent(typeof(BlinkUI), null, 0.5f, "OnScreenBlack"),
        new ClipEvent(typeof(BlinkUI), "End", 0.5f, "OnAnimationEnd"),
        new ClipEvent(typeof(ZoomUI), "", 0.5f, "OnScreenBlack"),
        new ClipEvent(typeof(ZoomUI), "End", 0.5f, "OnAnimationEnd"),
        new ClipEvent(typeof(LoadUI), "Out", 0.5f, "EndAnimation"),
        new ClipEvent(typeof(LoadUI), "OutLong", 1.5f, "EndAnimation"),
        new ClipEvent(typeof(Journal), "CloseJournal", 0.5f, "EndAnimation"),
        new ClipEvent(typeof(Journal), "ChangeOnglet", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(Inventory), "CloseInventory", 0.5f, "EndAnimation"),
        new ClipEvent(typeof(Inventory), "PrevInventory", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(Inventory), "NextInventory", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(InventoryItemManager), "NewItem", 0.5f, "EndAnimation"),
    };

    private static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

    public static void Init()
    {
        pending.Clear();
        Animator.StandInTriggered = Play;
    }

    public static void Play(Animator animator, string trigger)
    {
        foreach (ClipEvent clipEvent in EVENTS)
        {
            if (clipEvent.trigger == trigger || clipEvent.trigger == null && trigger != "" && Array.FindIndex(EVENTS, e => e.type == clipEvent.type && e.trigger == trigger) < 0)
            {
                Component target = animator.gameObject.GetComponent(clipEvent.type) ?? (animator.transform.parent == null ? null : animator.transform.parent.gameObject.GetComponent(clipEvent.type));
                if (target != null)
                {
                    MethodInfo method = clipEvent.type.GetMethod(clipEvent.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    pending.Add(new KeyValuePair<float, Action>(Time.time + clipEvent.time, () =>
                    {
                        if (target)
                        {
                            try
                            {
                                method.Invoke(target, null);
                            }
                            catch (TargetInvocationException e)
                            {
                                Debug.LogError("Error: " + e.InnerException);
                            }
                        }
                    }));
                }
            }
        }
    }

    // After each frame: the events whose time has come.
    public static void Step()
    {
        foreach (KeyValuePair<float, Action> clipEvent in pending.ToArray())
        {
            if (clipEvent.Key <= Time.time)
            {
                pending.Remove(clipEvent);
                clipEvent.Value();
            }
        }
    }
}
