/*
 * Posts a one-shot event when PlaySound is called, provided every listed operation reports valid;
 * the loop methods do nothing.
 */
using UnityEngine;

public class EventSound : AbstractLoopSound
{
    public string playSoundEvent;

    public AbstractInteractiveState.OperatedOperation[] operations;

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
        //not mandatory
    }

    public void PlaySound()
    {
        bool condition = true;

        // A null or empty operations list leaves the condition true, so the event plays without a
        // check.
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

        if (condition)
        {
            PlaySound(playSoundEvent);
        }
    }
}
