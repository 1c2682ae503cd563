// Part of the Unity engine stand-in: Application, Screen, QualitySettings and their enums.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Belarusian = 3,
        Czech = 7,
        Dutch = 9,
        English = 10,
        German = 15,
        Polish = 27,
        Portuguese = 28,
        Russian = 30,
        Slovak = 32,
        Ukrainian = 38,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        Landscape = 3,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        internal static bool quitRequested;
        internal static string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-data");

        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// English and settable here, while Unity reports the device's language and lets no script
        /// set it.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string streamingAssetsPath
        {
            get { return System.IO.Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void Quit()
        {
            // Quit only sets this flag here, unlike Unity, where it closes the running player.
            quitRequested = true;
        }
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
