// Stand-in for the Unity engine (not Unity's code): coroutines and yield instructions.
// A coroutine runs at once up to its first yield; after that it is resumed by Engine.Step:
// null / WaitForSeconds / WaitForSecondsRealtime / WaitUntil after Update (from the next frame on),
// WaitForFixedUpdate after the next fixed step, WaitForEndOfFrame at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal double until;
        internal CustomYieldInstruction custom;
        internal int yieldFrame, yieldFixed, yieldEnd;
        internal Coroutine() { }
    }

    internal enum Wait { Frame, Seconds, Realtime, Custom, Fixed, EndOfFrame }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    // Counts on the unscaled clock from the yield.
    public sealed class WaitForSecondsRealtime
    {
        /// <summary>
        /// WaitForSecondsRealtime here is a plain class that Coroutines.Yielded recognises by its
        /// type. In Unity it derives from CustomYieldInstruction and exposes keepWaiting.
        /// </summary>
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        internal static int fixedStep, endPass;

        internal static void Clear() { foreach (var c in all) c.done = true; all.Clear(); fixedStep = endPass = 0; }

        internal static void Start(Coroutine c)
        {
            all.Add(c);
            Advance(c);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in all)
                if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
            all.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed) { c.done = true; return; }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch { c.done = true; all.Remove(c); throw; }
            if (c.done) return; // stopped itself
            if (!more) { c.done = true; all.Remove(c); return; }
            Yielded(c, c.routine.Current);
        }

        static void Yielded(Coroutine c, object y)
        {
            c.yieldFrame = Time.frameCount;
            c.yieldFixed = fixedStep;
            c.yieldEnd = endPass;
            c.custom = null;
            switch (y)
            {
                case WaitForSeconds w: c.wait = Wait.Seconds; c.until = Time.timeAsDouble + w.seconds; break;
                case WaitForSecondsRealtime r: c.wait = Wait.Realtime; c.until = Time.realtimeSinceStartupAsDouble + r.seconds; break;
                case WaitForFixedUpdate _: c.wait = Wait.Fixed; break;
                case WaitForEndOfFrame _: c.wait = Wait.EndOfFrame; break;
                case CustomYieldInstruction cy: c.wait = Wait.Custom; c.custom = cy; break;
                // Any other yielded value, a Coroutine or a nested IEnumerator included, only
                // waits one frame in this stub. Unity instead waits for a yielded Coroutine to
                // finish and runs a yielded IEnumerator as a nested coroutine.
                default: c.wait = Wait.Frame; break;
            }
        }

        // After Update: null, WaitForSeconds, WaitForSecondsRealtime and custom instructions.
        internal static void RunFrame()
        {
            foreach (var c in all.ToArray())
            {
                if (c.done || Time.frameCount <= c.yieldFrame) continue;
                bool ready = c.wait switch
                {
                    Wait.Frame => true,
                    Wait.Seconds => Time.timeAsDouble >= c.until - 1e-9,
                    Wait.Realtime => Time.realtimeSinceStartupAsDouble >= c.until - 1e-9,
                    Wait.Custom => !c.custom.keepWaiting,
                    _ => false
                };
                if (ready) Advance(c);
            }
        }

        internal static void RunFixed()
        {
            foreach (var c in all.ToArray())
                if (!c.done && c.wait == Wait.Fixed && fixedStep > c.yieldFixed) Advance(c);
        }

        internal static void RunEndOfFrame()
        {
            endPass++;
            foreach (var c in all.ToArray())
                if (!c.done && c.wait == Wait.EndOfFrame && endPass > c.yieldEnd) Advance(c);
        }
    }
}
