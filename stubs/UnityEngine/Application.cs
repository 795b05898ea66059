// Stand-in for UnityEngine.Application, Time, Screen and SystemInfo: what the player knows of itself, its
// clock (simulated: each frame advances it by one frame's time) and the device it runs on.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;
        internal static bool editor;
        internal static bool playing = true;
        internal static RuntimePlatform runtimePlatform = RuntimePlatform.Android;
        internal static SystemLanguage language = SystemLanguage.English;
        internal static string dataFolder;

        public static RuntimePlatform platform { get { return runtimePlatform; } }
        public static bool isEditor { get { return editor; } }
        public static bool isPlaying { get { return playing; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isLoadingLevel { get { return false; } }
        public static SystemLanguage systemLanguage { get { return language; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// A fixed string here, whatever engine runs the code; Unity reports its own version.
        /// </summary>
        public static string unityVersion { get { return "4.6.9f1"; } }
        public static string absoluteURL { get { return string.Empty; } }
        public static string srcValue { get { return string.Empty; } }
        public static int streamedBytes { get { return 0; } }
        public static bool webSecurityEnabled { get { return false; } }
        public static string webSecurityHostUrl { get { return string.Empty; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return false; } }
        /// <summary>
        /// Always answers local-network reach here, where Unity reports the device's current
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string loadedLevelName { get { return World.loadedLevelName; } }
        public static int loadedLevel { get { return World.loadedLevel; } }
        public static int levelCount { get { return World.scenes.Count; } }

        private static string DataFolder(string name)
        {
            // Unlike Unity, each path is a folder under dataFolder (or unity-player in the temp
            // folder), created whenever it is read.
            string path = Path.Combine(dataFolder ?? Path.Combine(Path.GetTempPath(), "unity-player"), name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return DataFolder("persistent"); } }
        public static string temporaryCachePath { get { return DataFolder("cache"); } }
        public static string dataPath { get { return DataFolder("data"); } }
        public static string streamingAssetsPath { get { return DataFolder("streaming"); } }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return World.RequestLoad(levelName);
        }

        public static void Quit()
        {
            // Only sets a flag for World, where Unity's Quit shuts the player down.
            World.quitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }
    }

    public static class Time
    {
        internal static float frameTime;
        private static float elapsed;
        private static float realElapsed;
        private static int frames;

        public static float deltaTime { get { return frameTime * timeScale; } }
        public static float time { get { return elapsed; } }
        public static float realtimeSinceStartup { get { return realElapsed; } }
        public static int frameCount { get { return frames; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Unlike Unity, realtimeSinceStartup counts simulated, unscaled frame time rather than the
        /// wall clock: with targetFrameRate 30 and timeScale 0.5, each Advance moves time by about
        /// 0.0167 and realtimeSinceStartup by about 0.0333.
        /// </summary>
        internal static void Advance()
        {
            frames++;
            frameTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
            elapsed += deltaTime;
            realElapsed += frameTime;
        }

        internal static void Reset()
        {
            elapsed = 0f;
            realElapsed = 0f;
            frames = 0;
            frameTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        internal static int screenWidth = 1280;
        internal static int screenHeight = 720;
        /// <summary>
        /// The screen size and dpi are fixed here rather than read from a display.
        /// </summary>
        internal static float screenDpi = 320f;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
        public static float dpi { get { return screenDpi; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // What this machine says of itself, in the shape of a device's answers.
    public static class SystemInfo
    {
        /// <summary>
        /// Built from the machine name here, so it is the same on every run on one machine.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.ToLowerInvariant(); } }
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>
        /// The memory available to the GC, in megabytes, where Unity reports the device's RAM.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return 0; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsVertexPrograms { get { return false; } }
        public static int supportedRenderTargetCount { get { return 0; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsVibration { get { return false; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}
