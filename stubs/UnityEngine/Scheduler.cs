// Stand-in for the engine's (Unity's) coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Begin(Coroutine co)
        {
            running.Add(co);
            Advance(co);
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            if (co.done) return;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Finish(co);
                Debug.LogException(e);
                return;
            }
            if (co.done || !more)
            {
                Finish(co);
                return;
            }
            object current = co.routine.Current;
            co.waitingFor = null;
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = 0;
            switch (current)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.WaitKind.Frame;
                    co.resumeTime = Time.time + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.WaitKind.EndOfFrame;
                    co.resumeFrame = EngineHost.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    break;
                case Coroutine child:
                    WaitFor(co, child);
                    break;
                case IEnumerator nested:
                    WaitFor(co, co.owner.StartCoroutine(nested));
                    break;
                // Any other yielded value, null included, resumes on the next frame in this stub.
                // Unity instead resumes after the fixed update for WaitForFixedUpdate, and only
                // once the operation completes for an AsyncOperation.
                default:
                    co.wait = Coroutine.WaitKind.Frame;
                    break;
            }
        }

        static void WaitFor(Coroutine co, Coroutine child)
        {
            if (child == null || child.done)
            {
                co.wait = Coroutine.WaitKind.Frame;
                return;
            }
            co.wait = Coroutine.WaitKind.Coroutine;
            co.waitingFor = child;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            // A parent waiting on this routine resumes at once, in the same frame.
            foreach (Coroutine waiter in running.ToArray())
                if (waiter.wait == Coroutine.WaitKind.Coroutine && waiter.waitingFor == co && !waiter.done)
                    Advance(waiter);
        }

        /// <summary>Resumes routines waiting for a frame or for time (after Update).</summary>
        internal static void RunFrame() => Run(Coroutine.WaitKind.Frame);

        internal static void RunEndOfFrame() => Run(Coroutine.WaitKind.EndOfFrame);

        static void Run(Coroutine.WaitKind kind)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.wait != kind) continue;
                if (Time.frameCount < co.resumeFrame || Time.time < co.resumeTime) continue;
                Advance(co);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
                if (co.owner == (object)owner) co.done = true;
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
                if (co.owner == (object)owner && co.routine == routine) co.done = true;
        }

        internal static void Clear() => running.Clear();
    }
}
