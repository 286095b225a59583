// Stand-in for Unity's Time (UnityEngine): just what the game's scripts call. Host.Step advances it.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// No maximumDeltaTime cap is applied, unlike Unity.
        /// </summary>
        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = timeSinceLevelLoad = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
