// Stand-in for the Unity engine: Time, advanced by Engine.Step.
namespace UnityEngine {
    public static class Time {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float real) {
            unscaledDeltaTime = real;
            deltaTime = real * timeScale;
            time += deltaTime;
            unscaledTime += real;
            frameCount++;
        }
        internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; }
    }
}
