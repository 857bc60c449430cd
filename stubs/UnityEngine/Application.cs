// Stands in for the Unity engine: Application, Screen and the platform enums. Paths and platform
// come from settings: the environment variables UNITY_PERSISTENT_DATA_PATH, UNITY_DATA_PATH,
// UNITY_STREAMING_ASSETS_PATH, UNITY_PLATFORM and UNITY_SYSTEM_LANGUAGE (the device's language,
// English unless it says otherwise), or EngineLoop's settable properties.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
		PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public delegate void LowMemoryCallback();
		public static event LowMemoryCallback lowMemory;
		internal static void RaiseLowMemory() => lowMemory?.Invoke();
		internal static void RaiseLog(string c, string s, LogType t) { logMessageReceived?.Invoke(c, s, t); logMessageReceivedThreaded?.Invoke(c, s, t); }
		public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }

		internal static string s_PersistentDataPath, s_DataPath;
		internal static RuntimePlatform? s_Platform;

		static string Setting(string env, string fallback)
		{
			var v = Environment.GetEnvironmentVariable(env);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}
		public static string persistentDataPath
		{
			get
			{
				var p = s_PersistentDataPath ?? Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "PersistentData"));
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath => s_DataPath ?? Setting("UNITY_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "Data"));
		public static string streamingAssetsPath => Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(dataPath, "StreamingAssets"));
		public static string temporaryCachePath { get { var p = Path.Combine(Path.GetTempPath(), "UnityCache"); Directory.CreateDirectory(p); return p; } }
		public static RuntimePlatform platform => s_Platform ?? (Enum.TryParse<RuntimePlatform>(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out var p) ? p : RuntimePlatform.LinuxPlayer);
		public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		/// <summary>
		/// isPlaying, isFocused and isBatchMode are fixed at true here, whatever the process is
		/// doing.
		/// </summary>
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static bool isBatchMode => true;
		/// <summary>
		/// The engine version is a fixed string in this stub.
		/// </summary>
		public static string unityVersion => "2019.4.0f1";
		public static string version => Setting("UNITY_APP_VERSION", "1.0.0");
		public static string identifier => Setting("UNITY_APP_IDENTIFIER", "com.example.game");
		public static string bundleIdentifier => identifier;
		public static string productName => Setting("UNITY_PRODUCT_NAME", "Game");
		public static string companyName => Setting("UNITY_COMPANY_NAME", "Company");
		public static string cloudProjectId => "";
		public static SystemLanguage systemLanguage => Enum.TryParse<SystemLanguage>(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), out var l) ? l : SystemLanguage.English;
		/// <summary>
		/// Always reports a local network connection, unlike Unity, which reports the device's
		/// actual reachability.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static bool isQuitting { get; private set; }

		/// <summary>Asks the player to stop; the Player program's loop ends when this is set.</summary>
		public static void Quit() { Quit(0); }
		public static void Quit(int exitCode)
		{
			if (isQuitting) return;
			isQuitting = true;
			ExitCode = exitCode;
			quitting?.Invoke();
		}
		internal static int ExitCode;
		/// <summary>
		/// Only logs the address, where Unity opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void CancelQuit() { isQuitting = false; }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// The dpi is fixed at 96, and resolutions lists only the current one.
		/// </summary>
		public static float dpi => 96f;
		public static bool fullScreen { get; set; }
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static Rect safeArea => new Rect(0, 0, width, height);
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { currentResolution };
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
		public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
	}

	public class Display
	{
		public static Display main { get; } = new Display();
		public int systemWidth => Screen.width;
		public int systemHeight => Screen.height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
