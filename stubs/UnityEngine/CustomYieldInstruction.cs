// Stand-in for Unity's UnityEngine.CustomYieldInstruction (the engine is not here): a coroutine waits while keepWaiting is true, checked once a frame.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return this.keepWaiting;
        }

        public void Reset()
        {
        }
    }
}
