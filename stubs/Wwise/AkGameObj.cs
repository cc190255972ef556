// Stand-in for the Wwise sound engine: records what the game sends, plays nothing; not the real library.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
    public bool isEnvironmentAware;

    private void Awake()
    {
        AkSoundEngine.RegisterGameObj(gameObject);
    }

    private void OnDestroy()
    {
        AkSoundEngine.UnregisterGameObj(gameObject);
    }
}
