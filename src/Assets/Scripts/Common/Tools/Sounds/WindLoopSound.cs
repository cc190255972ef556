/*
 * Posts the play event on Play and feeds the place's wind force into the wind_force RTPC on each
 * Loop. Stop posts the stop event only after Play.
 */
using UnityEngine;

public class WindLoopSound : AbstractLoopSound
{
    public string playSoundEvent;
    public string stopSoundEvent;

    public override void Play()
    {
        PlaySound(playSoundEvent);
        playSound = true;
    }

    public override void Loop()
    {
        SoundUtils.SetRTPCValue("wind_force", GameController.GetInstance().GetPlaceController().GetWindForceSound(), gameObject);
    }

    public override void Stop()
    {
        if (playSound)
        {
            PlaySound(stopSoundEvent);
            playSound = false;
        }
    }
}
