/*
 * Plays the animation events of the game's clips: a table maps a script type and an animator
 * trigger to a delay and a method name. Init empties the queue and routes animator triggers to
 * Play. Play matches the trigger against the table, finds the script on the animator's object or
 * its parent, and queues a call due at the current time plus the event's delay. Step, called by
 * the host after each frame, runs the calls whose time has come.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Unity's part: the animation events of the game's clips. The stand-in Animator plays no clip, so when a
// trigger starts one, the host calls the clip's event methods, at the clip's time, on the script that sits on
// the animator's object (or on the object that holds it), as Unity does when the clip reaches its event.
public static class Clips
{
    /// <summary>
    /// One animation event: the script type that receives it, the trigger that starts its clip, its
    /// delay in seconds from the trigger, and the method to call.
    /// </summary>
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

    // trigger "" is the clip that plays when the animator starts, "name=value" the one that an integer starts, "name*"
    // those of the triggers that start with name, null any other trigger of the type.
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
        new ClipEvent(typeof(Journal), "", 0.5f, "EndAnimation"),
        new ClipEvent(typeof(Journal), "ChangeOnglet", 0.15f, "UpdateRunes"),
        new ClipEvent(typeof(Journal), "ChangeOnglet", 0.3f, "UpdateNewKeys"),
        new ClipEvent(typeof(JournalKeyUI), "AddRune", 0.3f, "EndAddRuneAnimation"),
        new ClipEvent(typeof(JournalKeyUI), "State=" + (int)RuneStateData.VALIDATED, 0.2f, "LaunchHalo"),
        new ClipEvent(typeof(JournalKeyUI), "State=" + (int)RuneStateData.VALIDATED, 0.4f, "OnEndValidAnimation"),
        new ClipEvent(typeof(JournalOngletImageUI), "", 0.3f, "SwitchImg"),
        new ClipEvent(typeof(JournalOngletImageUI), "", 0.6f, "EndAnimation"),
        new ClipEvent(typeof(PlayerJournal), "", 0.5f, "OpenJournal"),
        new ClipEvent(typeof(RadarItemUI), "", 0.3f, "EndIn"),
        new ClipEvent(typeof(RadarItemUI), "In*", 0.3f, "EndIn"),
        new ClipEvent(typeof(RadarItemUI), "Out*", 0.3f, "EndOut"),
        new ClipEvent(typeof(PlayerTatoo), "", 0.3f, "StartFlashTatoo"),
        new ClipEvent(typeof(PlayerTatoo), "", 0.8f, "StopFlashTatoo"),
        new ClipEvent(typeof(PlayerTatoo), "Tatoo", 0.3f, "StartFlashTatoo"),
        new ClipEvent(typeof(PlayerTatoo), "Tatoo", 0.8f, "StopFlashTatoo"),
        new ClipEvent(typeof(HumanoidAnimator), "Talk*", 0.3f, "StartSpeech"),
        new ClipEvent(typeof(Inventory), "", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(Inventory), "CloseInventory", 0.5f, "EndAnimation"),
        new ClipEvent(typeof(Inventory), "PrevInventory", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(Inventory), "NextInventory", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(InventoryItemManager), "NewItem", 0.5f, "EndAnimation"),
        new ClipEvent(typeof(HumanoidAnimator), "ActionTake*", 0.5f, "RefreshItems"),
        new ClipEvent(typeof(HumanoidAnimator), "ActionPick*", 0.5f, "RefreshItems"),
        new ClipEvent(typeof(HumanoidAnimator), "Action*", 1f, "StopAction"),
        new ClipEvent(typeof(HumanoidAnimator), "Talk*", 1f, "StopAction"),
        new ClipEvent(typeof(TerminalKeyboardsUI), "", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(TerminalKeyboardsUI), "Swap", 0.15f, "Swap"),
        new ClipEvent(typeof(TerminalKeyboardsUI), "Swap", 0.3f, "EndAnimation"),
        new ClipEvent(typeof(TerminalKeyboardsUI), "Hide", 0.3f, "HideEnd"),
        new ClipEvent(typeof(TerminalLinkUI), "Valid", 0.5f, "OnValidEnd"),
        new ClipEvent(typeof(TerminalLinkUI), "Unvalid", 0.5f, "OnUnvalidEnd"),
        new ClipEvent(typeof(VisiocodeLockUI), "Valid", 0.5f, "OnValidEnd"),
        new ClipEvent(typeof(VisiocodeLockUI), "Unvalid", 0.5f, "OnUnvalidEnd"),
        new ClipEvent(typeof(TerminalStatusPrismeUI), null, 1f, "EndAnimation"),
        new ClipEvent(typeof(CinematicUI), "", 0.5f, "OnAnimationEnd"),
        new ClipEvent(typeof(CinematicUI), "Stop", 0.5f, "OnAnimationEnd"),
        new ClipEvent(typeof(DetectionUI), "", 0.3f, "EndDisplayAnimation"),
        new ClipEvent(typeof(DetectionUI), "Stop", 0.3f, "EndHideAnimation"),
        new ClipEvent(typeof(SoundUI), "Sound", 1f, "EndAnimation"),
        new ClipEvent(typeof(CloseZoomUI), "Out", 0.3f, "Hide"),
        new ClipEvent(typeof(TutorialElementUI), "", 0.3f, "PlaySound"),
        new ClipEvent(typeof(TransmutationMeltingPuzzle), null, 1f, "StopAnimation"),
    };

    /// <summary>
    /// Queued calls paired with the time they are due. The list is not sorted; due calls run in the
    /// order they were queued.
    /// </summary>
    private static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

    public static void Init()
    {
        // Calls left from an earlier run are dropped.
        pending.Clear();
        Animator.StandInTriggered = Play;
    }

    public static void Play(Animator animator, string trigger)
    {
        foreach (ClipEvent clipEvent in EVENTS)
        {
            // Matches are exact, by prefix for entries ending in "*", or by a null entry. A null
            // entry takes only a non-empty trigger without "=" that has no exact entry of its own
            // for that type. So BlinkUI "End" runs only OnAnimationEnd, while any other BlinkUI
            // trigger runs OnScreenBlack. One trigger can match several entries: "ActionTakeX"
            // queues RefreshItems at 0.5 and StopAction at 1.
            if (clipEvent.trigger == trigger || clipEvent.trigger != null && clipEvent.trigger.EndsWith("*") && trigger.StartsWith(clipEvent.trigger.TrimEnd('*'))
                || clipEvent.trigger == null && trigger != "" && !trigger.Contains("=") && Array.FindIndex(EVENTS, e => e.type == clipEvent.type && e.trigger == trigger) < 0)
            {
                // The script is looked for on the animator's own object, then on its direct parent
                // only.
                Component target = animator.gameObject.GetComponent(clipEvent.type) ?? (animator.transform.parent == null ? null : animator.transform.parent.gameObject.GetComponent(clipEvent.type));
                if (target != null)
                {
                    // Instance methods of any access are found.
                    MethodInfo method = clipEvent.type.GetMethod(clipEvent.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // For example, LoadUI "OutLong" triggered at Time.time 2.0 is due at 3.5.
                    pending.Add(new KeyValuePair<float, Action>(Time.time + clipEvent.time, () =>
                    {
                        // Unity's bool check skips the call if the script's object was destroyed
                        // before the event was due.
                        if (target)
                        {
                            try
                            {
                                method.Invoke(target, null);
                            }
                            catch (TargetInvocationException e)
                            {
                                // Only the exception thrown inside the event method is logged.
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
        // A copy is iterated, so calls queued while an event runs are added to the live list and
        // run on a later Step at the earliest.
        foreach (KeyValuePair<float, Action> due in pending.ToArray())
        {
            if (due.Key <= Time.time)
            {
                // The call is removed before it runs, so it runs once even if it queues more
                // events.
                pending.Remove(due);
                due.Value();
            }
        }
    }
}
