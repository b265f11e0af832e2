// Stand-in for UnityEngine.Time (Unity engine): simulated, deterministic frame time advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float timeField, unscaledTimeField, deltaTimeField, unscaledDeltaTimeField, fixedTimeField, realtimeField;
        internal static int frameCountField;
        internal static bool inFixedStep;
        static float timeScaleField = 1f;

        // Inside FixedUpdate, deltaTime and time answer the fixed step, as in Unity.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeField;
        public static float unscaledDeltaTime => unscaledDeltaTimeField;
        public static float time => inFixedStep ? fixedTimeField : timeField;
        public static float unscaledTime => unscaledTimeField;
        public static float realtimeSinceStartup => realtimeField;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => frameCountField;

        public static float timeScale
        {
            get => timeScaleField;
            set => timeScaleField = value < 0f ? 0f : value;
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            unscaledDeltaTimeField = unscaledDelta;
            // No cap is applied here, unlike Unity, which limits deltaTime by
            // Time.maximumDeltaTime.
            deltaTimeField = unscaledDelta * timeScaleField;
            unscaledTimeField += unscaledDelta;
            // Real time here grows only with the simulated frames, not with the wall clock as in
            // Unity.
            realtimeField += unscaledDelta;
            timeField += deltaTimeField;
        }

        internal static void Reset()
        {
            timeField = unscaledTimeField = deltaTimeField = unscaledDeltaTimeField = fixedTimeField = realtimeField = 0f;
            frameCountField = 0;
            inFixedStep = false;
            timeScaleField = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
