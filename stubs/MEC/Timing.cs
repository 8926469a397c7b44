// Stand-in for MEC (More Effective Coroutines, an asset-store package not available here):
// IEnumerator<float> coroutines that yield the time at which to go on. RunCoroutine runs the first
// step at once; the frame loop (UnityEngine.Engine) calls Timing.Tick() once a frame on the main
// thread to step the ones that are due. Tags, WaitForSeconds (scaled time), WaitForOneFrame,
// WaitUntilDone, and Threading's switch to a worker thread and back to the main loop.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal readonly Timing.Routine m_Routine;

        internal CoroutineHandle(Timing.Routine routine)
        {
            m_Routine = routine;
        }
    }

    public static class Timing
    {
        /// <summary>One running coroutine; the worker thread touches only its own record.</summary>
        internal sealed class Routine
        {
            internal IEnumerator<float> m_Enum;
            internal string m_Tag;
            internal float m_Wait;
            internal int m_Frame;
            internal Routine m_WaitFor;
            internal volatile bool m_Done;
            internal volatile bool m_OnThread;
            internal bool m_ToThread;
            internal bool m_ToMain;
            internal ThreadPriority m_Priority;
        }

        public const float WaitForOneFrame = float.NegativeInfinity;

        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly object s_Lock = new object();
        [ThreadStatic] static Routine s_Current;

        public static float LocalTime
        {
            get { return Time.time; }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return RunCoroutine(coroutine, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null)
            {
                return default(CoroutineHandle);
            }
            var r = new Routine { m_Enum = coroutine, m_Tag = tag };
            lock (s_Lock)
            {
                s_Routines.Add(r);
            }
            Step(r);
            return new CoroutineHandle(r);
        }

        /// <summary>Stops every running coroutine with the tag; returns how many.</summary>
        public static int KillCoroutines(string tag)
        {
            int count = 0;
            lock (s_Lock)
            {
                foreach (Routine r in s_Routines)
                {
                    if (!r.m_Done && r.m_Tag == tag)
                    {
                        r.m_Done = true;
                        count++;
                    }
                }
            }
            return count;
        }

        public static float WaitForSeconds(float waitTime)
        {
            return LocalTime + waitTime;
        }

        /// <summary>The running coroutine waits until the other one has finished.</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            Routine other = otherCoroutine.m_Routine;
            if (s_Current != null && other != null && !other.m_Done && other != s_Current)
            {
                s_Current.m_WaitFor = other;
                return float.NaN;
            }
            return WaitForOneFrame;
        }

        internal static Routine Current
        {
            get { return s_Current; }
        }

        /// <summary>Steps the coroutines that are due, on the main thread.</summary>
        internal static void Tick()
        {
            Routine[] due;
            lock (s_Lock)
            {
                due = s_Routines.ToArray();
            }
            foreach (Routine r in due)
            {
                if (!r.m_Done && !r.m_OnThread && Ready(r))
                {
                    Step(r);
                }
            }
            lock (s_Lock)
            {
                s_Routines.RemoveAll(r => r.m_Done);
            }
        }

        static bool Ready(Routine r)
        {
            if (Time.frameCount <= r.m_Frame)
            {
                return false;
            }
            if (r.m_WaitFor != null)
            {
                return r.m_WaitFor.m_Done;
            }
            // Time.time is a float sum of the frames' deltas, so a wait that ends on a frame's time
            // can be a rounding error short of it: a wait over within half a frame counts as over.
            return float.IsNaN(r.m_Wait) || r.m_Wait <= LocalTime + 0.5f * Time.deltaTime + 1e-6f;
        }

        /// <summary>One MoveNext; false when the coroutine ended (finished, killed or failed).</summary>
        static bool MoveNext(Routine r)
        {
            Routine previous = s_Current;
            s_Current = r;
            r.m_WaitFor = null;
            r.m_ToThread = false;
            r.m_ToMain = false;
            try
            {
                if (!r.m_Enum.MoveNext())
                {
                    r.m_Done = true;
                }
            }
            catch (Exception e)
            {
                Engine.Report(e);
                r.m_Done = true;
            }
            finally
            {
                s_Current = previous;
            }
            return !r.m_Done;
        }

        static void Step(Routine r)
        {
            if (!MoveNext(r))
            {
                return;
            }
            r.m_Wait = r.m_Enum.Current;
            r.m_Frame = Time.frameCount;
            if (r.m_ToThread)
            {
                r.m_WaitFor = null;
                r.m_OnThread = true;
                var thread = new Thread(() => RunOnThread(r)) { IsBackground = true, Name = "MEC worker" };
                try
                {
                    thread.Priority = r.m_Priority;
                }
                catch (Exception)
                {
                    // Some platforms do not let a program change thread priorities.
                }
                thread.Start();
            }
        }

        /// <summary>The coroutine's steps after SwitchToExternalThread, up to SwitchBackToGUIThread.</summary>
        static void RunOnThread(Routine r)
        {
            while (!r.m_Done)
            {
                if (!MoveNext(r))
                {
                    break;
                }
                if (r.m_ToMain)
                {
                    r.m_WaitFor = null;
                    r.m_Wait = WaitForOneFrame;
                    // Any frame after this one may step it again.
                    r.m_Frame = -1;
                    r.m_OnThread = false;
                    return;
                }
                // Other waits go on here at once; give the other threads a turn.
                Thread.Yield();
            }
            r.m_OnThread = false;
        }
    }

    public static class Threading
    {
        /// <summary>Yielded by a coroutine: its next steps run on a worker thread.</summary>
        public static float SwitchToExternalThread(ThreadPriority priority = ThreadPriority.Normal)
        {
            Timing.Routine r = Timing.Current;
            if (r != null && !r.m_OnThread)
            {
                r.m_ToThread = true;
                r.m_Priority = priority;
            }
            return float.NaN;
        }

        /// <summary>Yielded on the worker thread: the coroutine's next step runs on the main loop.</summary>
        public static float SwitchBackToGUIThread
        {
            get
            {
                Timing.Routine r = Timing.Current;
                if (r != null && r.m_OnThread)
                {
                    r.m_ToMain = true;
                }
                return float.NaN;
            }
        }
    }
}
