// Stand-in for Unity's UnityEngine.Time: time advances by fixed frames, so every run is the same.
namespace UnityEngine
{
    public static class Time
    {
        private static float fixedAccumulator;
        private static float levelLoadTime;
        private static float frameDeltaTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// This counts fixed frames of Engine.FrameTime, not wall-clock time as in Unity, so it
        /// always equals unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static float smoothDeltaTime
        {
            // This is deltaTime unsmoothed. Unity smooths it over recent frames.
            get { return deltaTime; }
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            fixedAccumulator = levelLoadTime = 0f;
            fixedDeltaTime = Engine.FrameTime;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            unscaledTime += unscaledDeltaTime;
            frameDeltaTime = Engine.FrameTime * timeScale;
            deltaTime = frameDeltaTime;
            time += deltaTime;
            fixedAccumulator += deltaTime;
        }

        // true while a fixed step is due; Time.deltaTime is the fixed step inside FixedUpdate
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || fixedAccumulator < fixedDeltaTime - 0.00001f)
            {
                return false;
            }
            fixedAccumulator -= fixedDeltaTime;
            fixedTime += fixedDeltaTime;
            deltaTime = fixedDeltaTime;
            return true;
        }

        internal static void EndFixedSteps()
        {
            deltaTime = frameDeltaTime;
        }
    }
}
