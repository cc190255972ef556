// Stand-in for Unity's Coroutine (engine): not the real library.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object wait;
        private float waitEnd;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        // Steps once the yielded instruction lets it: after the Update pass, or at the end of the frame for WaitForEndOfFrame.
        internal void Step(bool endOfFrame)
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
            }
            else if (wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && Ready())
            {
                Resume();
            }
        }

        private bool Ready()
        {
            return wait switch
            {
                WaitForSeconds _ => Time.time >= waitEnd,
                AsyncOperation operation => operation.isDone,
                _ => true
            };
        }

        internal void Resume()
        {
            while (routines.Count > 0)
            {
                if (!routines.Peek().MoveNext())
                {
                    routines.Pop();
                    continue;
                }
                wait = routines.Peek().Current;
                if (wait is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                if (wait is WaitForSeconds seconds)
                {
                    waitEnd = Time.time + seconds.seconds;
                }
                return;
            }
            done = true;
        }
    }
}
