// Part of the stand-in engine (not a Unity type): runs coroutines. `yield return null` and anything unknown wait one frame;
// WaitForSeconds waits until Time.time reaches start + seconds (at least one frame); WaitForEndOfFrame resumes after
// LateUpdate of the same frame when yielded before it, else of the next frame; a yielded IEnumerator runs nested at once;
// a yielded Coroutine is waited for (resuming as soon as it ends); a CustomYieldInstruction (WWW) is an IEnumerator waiting while keepWaiting.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every started coroutine in one list and advances each one through Step, which runs the
    /// top enumerator of its stack to the next yield: an ended enumerator is popped, and an empty
    /// stack finishes the coroutine. Start steps the coroutine at once. RunNormal and RunEndOfFrame
    /// each step the ready coroutines over a copy of the list and then drop the done ones. StopAll
    /// only marks coroutines done. A dead owner or a thrown exception, which is logged, also ends
    /// the coroutine.
    /// </summary>
    internal static class Coroutines
    {
        internal enum Wait
        {
            Next,
            Seconds,
            EndOfFrame,
            Inner
        }

        private static List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                }
            }
        }

        // After Update: the ones waiting a frame, seconds or another coroutine.
        internal static void RunNormal()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.wait == Wait.EndOfFrame)
                {
                    continue;
                }
                bool ready;
                switch (co.wait)
                {
                    case Wait.Seconds:
                        ready = Time.frames >= co.readyFrame && Time.now >= co.until - 1e-6;
                        break;
                    case Wait.Inner:
                        ready = co.inner.done;
                        break;
                    default:
                        ready = Time.frames >= co.readyFrame;
                        break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
            running.RemoveAll(c => c.done);
        }

        // After LateUpdate.
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait == Wait.EndOfFrame && Time.frames >= co.readyFrame)
                {
                    Step(co);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Clear()
        {
            running.Clear();
        }

        // Done: the coroutines waiting for it go on at once.
        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.wait == Wait.Inner && ReferenceEquals(c.inner, co))
                {
                    Step(c);
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.done)
                {
                    return;
                }
                if (!Object.Alive(co.owner) || !Object.Alive(co.owner.gameObject))
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                Coroutine inner = yielded as Coroutine;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (inner != null)
                {
                    if (inner.done)
                    {
                        continue;
                    }
                    co.wait = Wait.Inner;
                    co.inner = inner;
                }
                else if (seconds != null)
                {
                    co.wait = Wait.Seconds;
                    co.readyFrame = Time.frames + 1;
                    co.until = Time.now + seconds.seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.wait = Wait.EndOfFrame;
                    co.readyFrame = World.pastLateUpdate ? Time.frames + 1 : Time.frames;
                }
                else
                {
                    co.wait = Wait.Next;
                    co.readyFrame = Time.frames + 1;
                }
                return;
            }
        }
    }
}
