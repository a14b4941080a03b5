// Stand-in for Unity's UnityEngine.Coroutine (the engine is not here): a running routine, which another coroutine may yield to wait for its end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        // What it waits for: Next (a frame), Seconds, EndOfFrame, Inner (another coroutine).
        internal Coroutines.Wait wait;
        internal int readyFrame;
        internal double until;
        internal Coroutine inner;

        internal Coroutine()
        {
        }
    }
}
