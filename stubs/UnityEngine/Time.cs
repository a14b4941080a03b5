// Stand-in for Unity's UnityEngine.Time (the engine is not here): every frame is 1/30 s, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 30.0;

        internal static int frames;
        internal static double now;
        internal static double real;
        /// <summary>
        /// Always 1 here, since there is no timeScale setter; Unity lets it be set.
        /// </summary>
        private static float scale = 1f;

        public static float deltaTime
        {
            get { return (float)(FrameSeconds * scale); }
        }

        public static float time
        {
            get { return (float)now; }
        }

        // The frame clock too, so runs repeat.
        public static float realtimeSinceStartup
        {
            get { return (float)real; }
        }

        internal static void Advance()
        {
            frames++;
            now += FrameSeconds * scale;
            real += FrameSeconds;
        }

        internal static void Reset()
        {
            frames = 0;
            now = 0;
            real = 0;
            scale = 1f;
        }
    }
}
