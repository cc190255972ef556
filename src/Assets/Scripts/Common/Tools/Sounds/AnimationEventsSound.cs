/*
 * Posts one event from a list, chosen by index; Play, Loop and Stop do nothing.
 */
using UnityEngine;

public class AnimationEventsSound : AbstractLoopSound
{
    public string[] playSoundEvents;

    public override void Play()
    {
        //not used
    }

    public override void Loop()
    {
        //not used
    }

    public override void Stop()
    {
        //not used
    }

    public void PlaySound(int soundId)
    {
        // Ids past the end are ignored.
        if (soundId < playSoundEvents.Length)
        {
            PlaySound(playSoundEvents[soundId]);
        }
    }

    public void StopAction()
    {
        //not used
    }
}
