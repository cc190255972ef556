/*
 * Base for components that post sound events on their own object or, when isGlobalSound is set,
 * through GameController's global sound. Subclasses fill in Play, Loop and Stop.
 */
using UnityEngine;

public abstract class AbstractLoopSound : MonoBehaviour
{
    public bool isGlobalSound;

    protected bool playSound;

    public abstract void Play();
    public abstract void Loop();
    public abstract void Stop();

    public void Init()
    {
        playSound = false;
        // Local sounds get an AkGameObj if they lack one, with environment awareness off.
        if (!isGlobalSound)
        {
            var akGameObject = GetComponent<AkGameObj>();
            if (akGameObject == null)
            {
                akGameObject = gameObject.AddComponent<AkGameObj>();
                akGameObject.isEnvironmentAware = false;
            }
        }
    }

    protected void PlaySound(string playSoundEvent)
    {
        if (isGlobalSound)
        {
            GameController.GetInstance().PlayGlobalSound(playSoundEvent, false);
        }
        else
        {
            SoundUtils.PostEvent(playSoundEvent, gameObject);
        }
    }
}
