/*
 * Plays a looping event whose volume RTPC follows the volume field on each Loop. The RTPC goes to
 * GameController's sound object when isGlobalSound is set.
 */
using UnityEngine;

public class VolumeLoopSound : AbstractLoopSound
{
    public string playSoundEvent;
    public string stopSoundEvent;
    public string volumeRTPC;

    [Range(0, 100)]
    public float volume;

    private float previousVolume;

    public override void Play()
    {
        // Play and Stop force the RTPC to 0 even if it is already 0, so the loop begins and ends
        // at zero volume.
        UpdateVolume(0, true);
        if (!playSound)
        {
            PlaySound(playSoundEvent);
            playSound = true;
        }
    }

    public override void Loop()
    {
        UpdateVolume(volume, false);
    }

    public override void Stop()
    {
        UpdateVolume(0, true);
        if (playSound)
        {
            PlaySound(stopSoundEvent);
            playSound = false;
        }
    }

    private void UpdateVolume(float newVolume, bool force)
    {
        // Loop sends only on a change, so a steady volume costs no engine call.
        if (force || previousVolume != newVolume)
        {
            previousVolume = newVolume;
            if (isGlobalSound)
            {
                SoundUtils.SetRTPCValue(volumeRTPC, newVolume, GameController.GetInstance().soundObject);
            }
            else
            {
                SoundUtils.SetRTPCValue(volumeRTPC, newVolume, gameObject);
            }
        }
    }
}
