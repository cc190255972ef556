// Stand-in for Unity's Coroutine (engine): not the real library.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object wait;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Steps once the yielded instruction lets it: after the Update pass, or at the end of the frame for WaitForEndOfFrame.
        internal void Step(bool endOfFrame)
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
            }
            else if (wait is WaitForEndOfFrame == endOfFrame)
            {
                Resume();
            }
        }

        internal void Resume()
        {
            if (routine.MoveNext())
            {
                wait = routine.Current;
            }
            else
            {
                done = true;
            }
        }
    }
}
