// Stand-in for the Wwise sound engine: records what the game sends, plays nothing; not the real library.
using UnityEngine;

namespace AK.Wwise
{
    public class Event
    {
        public string Name;

        public void Post(GameObject gameObject)
        {
            AkSoundEngine.PostEvent(Name, gameObject);
        }
    }
}
