/*
 * Posts its one configured event on each FootStep call; Play, Loop, Stop and StopAction do
 * nothing.
 */
using UnityEngine;

public class AnimationFootEventSound : AbstractLoopSound
{
    public string playSoundEvent;

    public override void Play()
    {
        //not material
    }

    public override void Loop()
    {
        //not material
    }

    public override void Stop()
    {
        //not material
    }

    public void FootStep()
    {
        // For local sounds, a blank name is dropped by SoundUtils.PostEvent.
        PlaySound(playSoundEvent);
    }

    public void StopAction()
    {
        //not material
    }
}
