/*
 * Keeps a looping event playing while a condition holds. Loop, called repeatedly after Play, turns
 * how far speedRoot moved since the last check into a speed. The condition needs a positive speed
 * and every operation valid, and the play or stop event is posted only when the result differs
 * from playSound.
 */
using UnityEngine;

public class ConditionLoopSound : AbstractLoopSound
{
    public string playSoundEvent;
    public string stopSoundEvent;

    public AbstractInteractiveState.OperatedOperation[] operations;

    public Transform speedRoot;
    public string speedRPTC;
    public float speedRate;

    Vector3 initPosition;

    public override void Play()
    {
        if (speedRoot != null)
        {
            initPosition = speedRoot.transform.position;
        }
        Loop();
    }

    public override void Loop()
    {
        bool condition = true;

        float velocity;

        if (speedRoot == null)
        {
            velocity = 1.0f;
        }
        else
        {
            // Example: moving 0.02 units in a 0.02 s frame with speedRate 0.5 gives 0.02 × 100 ×
            // 0.5 / 0.02 = 50. No movement gives 0 and stops the sound.
            velocity = Mathf.Clamp(Vector3.Distance(speedRoot.transform.position, initPosition) * 100 * speedRate / Time.deltaTime, 0, 100);
        }

        if (velocity > 0)
        {
            if (operations != null)
            {
                foreach (AbstractInteractiveState.OperatedOperation operation in operations)
                {
                    if (!operation.IsValid())
                    {
                        condition = false;
                    }
                }
            }
        }
        else
        {
            condition = false;
        }

        if (condition != playSound)
        {
            if (playSound)
            {
                Stop();
            }
            else
            {
                PlaySound(playSoundEvent);
                playSound = true;
            }
        }
        if (speedRoot != null && playSound)
        {
            SoundUtils.SetRTPCValue(speedRPTC, velocity, gameObject);
            // The reference point advances only while the sound plays.
            initPosition = speedRoot.transform.position;
        }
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
