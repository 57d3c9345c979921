// Stand-in for Unity's Time: frame times, advanced by EngineLoop.Frame by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        // Scaled time since the start, at the beginning of this frame.
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        // Time since the start, not scaled: it keeps counting while timeScale is 0.
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            scale = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * scale;
            time += deltaTime;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
        }
    }
}
