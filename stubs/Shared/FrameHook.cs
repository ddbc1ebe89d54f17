// Helper shared by the stand-ins that run in the engine's frame loop (MEC Timing, LeanTween, the ad SDKs).
using System;
using UnityEngine;

namespace StandIns
{
    /// <summary>
    /// Keeps a tick hooked on Engine.FrameUpdate. Engine.Reset clears the events, so the hook is
    /// checked on every use and hooked again when it was dropped.
    /// </summary>
    internal sealed class FrameHook
    {
        private readonly Action tick;
        private int lastFrame = int.MinValue;

        public FrameHook(Action tick)
        {
            this.tick = () =>
            {
                lastFrame = Time.frameCount;
                tick();
            };
        }

        /// <summary>
        /// Returns false when the tick was not hooked (never yet, or dropped by Engine.Reset): what
        /// the caller started before that belongs to a world that is gone.
        /// </summary>
        public bool Ensure()
        {
            // A live hook has ticked this frame or the one before.
            int frame = Time.frameCount;
            if (frame == lastFrame || frame == lastFrame + 1)
            {
                return true;
            }
            Engine.FrameUpdate -= tick;
            Engine.FrameUpdate += tick;
            lastFrame = frame;
            return false;
        }

        /// <summary>
        /// Runs the action once, on the next frame update.
        /// </summary>
        public static void NextFrame(Action action)
        {
            Action once = null;
            once = () =>
            {
                Engine.FrameUpdate -= once;
                action();
            };
            Engine.FrameUpdate += once;
        }
    }
}
