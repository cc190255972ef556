/*
 * Starts and stops a looping event on request. PlaySound and Stop each act only when playSound
 * changes, so repeated calls post nothing more.
 */
using UnityEngine;

public class EventLoopSound : AbstractLoopSound
{
    public string playSoundEvent;
    public string stopSoundEvent;

    public override void Play()
    {
        //not mandatory
    }

    public override void Loop()
    {
        //not mandatory
    }

    public override void Stop()
    {
        if (playSound)
        {
            PlaySound(stopSoundEvent);
            playSound = false;
        }
    }

    public void PlaySound()
    {
        if (!playSound)
        {
            PlaySound(playSoundEvent);
            playSound = true;
        }
    }

    public void StopSound()
    {
        Stop();
    }
}
