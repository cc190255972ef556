// Stand-in for Unity's AsyncOperation (engine): not the real library.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        private readonly int frame = Time.frameCount;
        private readonly Action complete;

        internal AsyncOperation(Action complete)
        {
            this.complete = complete;
            StandIn.operations.Add(this);
        }

        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        // Run by the frame: done on a frame after the one that started it, once the scene may activate.
        internal void Step()
        {
            if (Time.frameCount > frame && allowSceneActivation)
            {
                isDone = true;
                complete?.Invoke();
            }
        }
    }
}
