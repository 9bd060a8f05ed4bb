// Stand-in for the Unity engine (not Unity's code): Time, Screen, Application, Debug.
// Time is simulated: it only advances through Engine.Step.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        static double now, unscaledNow;
        const float fixedDt = 0.02f;
        static float dt, scale = 1f;
        internal static double fixedAccumulator;
        internal static bool inFixedStep;

        internal static void Reset()
        {
            now = unscaledNow = fixedAccumulator = 0;
            dt = 0; scale = 1f; frameCount = 0; inFixedStep = false;
        }
        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            dt = unscaled;
            unscaledNow += unscaled;
            now += (double)unscaled * scale;
        }

        // Inside a fixed step (FixedUpdate, WaitForFixedUpdate) deltaTime is fixedDeltaTime; the game
        // reads unscaledDeltaTime only in frame steps.
        public static float deltaTime => inFixedStep ? fixedDt : dt * scale;
        public static float unscaledDeltaTime => dt;
        /// <summary>
        /// Fixed at 0.02 with no setter here, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => fixedDt;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static double timeAsDouble => now;
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>
        /// Follows the simulated unscaled clock here, whereas Unity's counts real elapsed time.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => unscaledNow;
        public static int frameCount { get; private set; }
    }

    public enum ScreenOrientation
    {
        Portrait = 1, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }
        internal static void Reset()
        {
            // Fixed size and orientation here, while Unity reports the actual display.
            width = 1080; height = 1920; orientation = ScreenOrientation.Portrait;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
        static Screen() => Reset();
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        // Public setter for the host and tests.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; internal set; } = "";
        /// <summary>
        /// Only logs the URL here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        internal static void Reset()
        {
            targetFrameRate = -1; platform = RuntimePlatform.Android;
        }
    }

    // Everything goes to standard output and to Engine.Log.
    public static class Debug
    {
        static string Text(object o) => o switch
        {
            null => "Null",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => o.ToString()
        };
        static void Write(string line)
        {
            Console.WriteLine(line);
            Engine.Log.Add(line);
        }
        public static void Log(object message) => Write(Text(message));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogException(Exception e) => Write("Exception: " + e);
        /// <summary>
        /// Draws nothing here, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
