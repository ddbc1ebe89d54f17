// Stand-in for Trinary Software's More Effective Coroutines (MovementEffects namespace): runs in the engine's frame loop.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment
    {
        Update = 0,
        RealtimeUpdate = 4
    }

    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int id;

        internal CoroutineHandle(int id)
        {
            this.id = id;
        }

        public bool IsRunning
        {
            get { return Timing.IsRunning(this); }
        }

        public bool Equals(CoroutineHandle other)
        {
            return id == other.id;
        }

        public override bool Equals(object other)
        {
            return other is CoroutineHandle handle && Equals(handle);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static bool operator ==(CoroutineHandle a, CoroutineHandle b)
        {
            return a.id == b.id;
        }

        public static bool operator !=(CoroutineHandle a, CoroutineHandle b)
        {
            return a.id != b.id;
        }
    }

    /// <summary>
    /// A coroutine yields the time to go on at: WaitForOneFrame (next frame), WaitForSeconds (now plus
    /// the wait, in its segment's clock: Time.time for Update, Time.realtimeSinceStartup for
    /// RealtimeUpdate) or WaitUntilDone (when the other coroutine ends). RunCoroutine runs the first
    /// part at once; the rest runs on Engine.FrameUpdate.
    /// </summary>
    public class Timing : MonoBehaviour
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        private sealed class Routine
        {
            public IEnumerator<float> body;
            public CoroutineHandle handle;
            public Segment segment;
            public string tag;
            public int? layer;
            public float resumeAt;
            public CoroutineHandle waitFor;
            public bool isDone;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly FrameHook hook = new FrameHook(Tick);
        private static int lastId;
        private static Segment currentSegment = Segment.Update;
        // Set by WaitUntilDone for the coroutine that is yielding it.
        private static CoroutineHandle waitTarget;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return Run(coroutine, Segment.Update, null, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            return Run(coroutine, Segment.Update, tag, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, int layer)
        {
            return Run(coroutine, Segment.Update, null, layer);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            return Run(coroutine, segment, null, null);
        }

        public static int KillCoroutines()
        {
            return Kill(routine => true);
        }

        public static int KillCoroutines(CoroutineHandle handle)
        {
            return Kill(routine => routine.handle == handle);
        }

        public static int KillCoroutines(string tag)
        {
            return Kill(routine => routine.tag == tag);
        }

        public static int KillCoroutines(int layer)
        {
            return Kill(routine => routine.layer == layer);
        }

        public static float WaitForSeconds(float waitTime)
        {
            return Now(currentSegment) + waitTime;
        }

        /// <summary>
        /// Starts the coroutine; the one yielding this goes on once it has ended.
        /// </summary>
        public static float WaitUntilDone(IEnumerator<float> newCoroutine)
        {
            waitTarget = Run(newCoroutine, currentSegment, null, null);
            return float.NaN;
        }

        internal static bool IsRunning(CoroutineHandle handle)
        {
            return routines.Exists(routine => routine.handle == handle);
        }

        private static CoroutineHandle Run(IEnumerator<float> coroutine, Segment segment, string tag, int? layer)
        {
            if (!hook.Ensure())
            {
                routines.Clear();
            }
            var routine = new Routine { body = coroutine, handle = new CoroutineHandle(++lastId), segment = segment, tag = tag, layer = layer };
            routines.Add(routine);
            Step(routine);
            return routine.handle;
        }

        private static int Kill(Predicate<Routine> match)
        {
            List<Routine> killed = routines.FindAll(match);
            foreach (Routine routine in killed)
            {
                routine.isDone = true;
                routines.Remove(routine);
            }
            return killed.Count;
        }

        private static float Now(Segment segment)
        {
            return segment == Segment.RealtimeUpdate ? Time.realtimeSinceStartup : Time.time;
        }

        private static void Tick()
        {
            foreach (Routine routine in routines.ToArray())
            {
                // NaN (waiting for another coroutine) compares false, so it goes on once that one ended.
                if (routine.isDone || routine.waitFor.IsRunning || routine.resumeAt > Now(routine.segment))
                {
                    continue;
                }
                Step(routine);
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield. An exception ends it and is logged, as in Unity.
        /// </summary>
        private static void Step(Routine routine)
        {
            Segment outer = currentSegment;
            currentSegment = routine.segment;
            bool goesOn;
            try
            {
                goesOn = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                goesOn = false;
            }
            finally
            {
                currentSegment = outer;
            }
            if (!goesOn)
            {
                routine.isDone = true;
                routines.Remove(routine);
                return;
            }
            routine.resumeAt = routine.body.Current;
            routine.waitFor = float.IsNaN(routine.resumeAt) ? waitTarget : default(CoroutineHandle);
            waitTarget = default(CoroutineHandle);
        }
    }
}
