// Stands in for the Unity engine: SystemInfo, Handheld, Cursor, JsonUtility, Caching, immediate
// mode GUI (never drawn here, so its buttons are never pressed), Android Java bridge (absent off
// the device: calls fail as they would without the class, but for those a stand-in plays), and
// the smaller namespaces (Profiling, Playables, U2D, SocialPlatforms, XR.WSA.Persistence, Assertions).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Most members return fixed values or do nothing. The few that keep state use static fields,
	/// or files under the application's persistent data and temporary cache paths (the device id
	/// and the bundle cache). JsonUtility and AndroidJavaObject work by reflection over this
	/// assembly's types.
	/// </summary>
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
	public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
	public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }

	public static class SystemInfo
	{
		public const string unsupportedIdentifier = "n/a";
		static string s_Id;
		// A stable id for this machine's data folder, kept beside the player prefs.
		public static string deviceUniqueIdentifier
		{
			// The engine derives this id from the device. Here it is a random GUID written to the
			// file on first use and cached in s_Id, so deleting the file gives a new id on the
			// next run.
			get
			{
				if (s_Id != null) return s_Id;
				var file = System.IO.Path.Combine(Application.persistentDataPath, "device-id");
				if (!System.IO.File.Exists(file)) System.IO.File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return s_Id = System.IO.File.ReadAllText(file).Trim();
			}
		}
		public static string deviceModel => Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static OperatingSystemFamily operatingSystemFamily => OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystemFamily.Linux;
		/// <summary>
		/// This reports the memory the .NET garbage collector may use, in MiB, not the installed
		/// RAM the engine reports.
		/// </summary>
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		/// <summary>
		/// The graphics, processor-type and frequency figures are fixed values, where the engine
		/// queries the hardware.
		/// </summary>
		public static int graphicsMemorySize => 1024;
		public static string graphicsDeviceName => "None";
		public static string graphicsDeviceVendor => "None";
		public static string graphicsDeviceVersion => "None";
		public static int graphicsShaderLevel => 50;
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => "CPU";
		public static int processorFrequency => 0;
		public static int maxTextureSize => 4096;
		public static bool supportsImageEffects => true;
		public static bool supportsRenderTextures => true;
		public static bool supportsShadows => true;
		public static bool supportsInstancing => true;
		public static bool supportsGyroscope => false;
		public static bool supportsVibration => false;
		public static bool supportsLocationService => false;
		public static bool supportsAccelerometer => false;
		public static float batteryLevel => -1f;
		public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
		/// <summary>
		/// Every format is reported as supported, where the engine asks the graphics device.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
		public static bool SupportsTextureFormat(TextureFormat format) => true;
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
	public static class Handheld
	{
		/// <summary>
		/// No movie is played and every overload returns false, unlike a handheld device, where the
		/// engine plays it.
		/// </summary>
		public static bool PlayFullScreenMovie(string path) => false;
		public static bool PlayFullScreenMovie(string path, Color bgColor) => false;
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => false;
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => false;
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static void SetActivityIndicatorStyle(int style) { }
		public static bool use32BitDisplayBuffer { get; set; } = true;
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
	public enum CursorMode { Auto = 0, ForceSoftware = 1 }
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		/// <summary>
		/// The texture is ignored, and visible and lockState are only stored, so the system cursor
		/// never changes as it would in the engine.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	// Serializes public fields and [SerializeField] ones, as the engine's JsonUtility does.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver { Modifiers = { UnitySerialized } },
		};
		static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions(s_Options) { WriteIndented = true };
		static void UnitySerialized(System.Text.Json.Serialization.Metadata.JsonTypeInfo info)
		{
			if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
				if (!(info.Properties[i].AttributeProvider is System.Reflection.FieldInfo)) info.Properties.RemoveAt(i);
			foreach (var f in info.Type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
			{
				if (!f.IsDefined(typeof(SerializeField), true)) continue;
				var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
				var field = f;
				p.Get = o => field.GetValue(o);
				p.Set = (o, v) => field.SetValue(o, v);
				info.Properties.Add(p);
			}
		}
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);
		public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, s_Options);
		public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, s_Options);
		/// <summary>
		/// The engine keeps the current value of any field absent from the JSON. Here a whole new
		/// object is deserialized and every public or [SerializeField] field is copied from it, so
		/// absent fields fall back to the type's defaults.
		/// </summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			var fresh = FromJson(json, objectToOverwrite.GetType());
			if (fresh == null) return;
			foreach (var f in objectToOverwrite.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) f.SetValue(objectToOverwrite, f.GetValue(fresh));
		}
	}

	// Keeps the versions of downloaded asset bundles in a folder under the temporary cache path.
	public static class Caching
	{
		static string Root { get { var p = System.IO.Path.Combine(Application.temporaryCachePath, "Bundles"); System.IO.Directory.CreateDirectory(p); return p; } }
		internal static string PathOf(string url, int version) =>
			System.IO.Path.Combine(Root, Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url ?? ""))) + "." + version);
		public static bool ready => true;
		public static bool enabled { get; set; } = true;
		public static bool compressionEnabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static long spaceOccupied { get { long n = 0; foreach (var f in System.IO.Directory.GetFiles(Root)) n += new System.IO.FileInfo(f).Length; return n; } }
		public static long spaceFree => maximumAvailableDiskSpace - spaceOccupied;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		public static bool IsVersionCached(string url, int version) => System.IO.File.Exists(PathOf(url, version));
		/// <summary>
		/// The hash becomes an int version through GetHashCode, so the file name depends on that
		/// combined value rather than on the hash text.
		/// </summary>
		public static bool IsVersionCached(string url, Hash128 hash) => IsVersionCached(url, hash.GetHashCode());
		public static bool ClearCache() { foreach (var f in System.IO.Directory.GetFiles(Root)) System.IO.File.Delete(f); return true; }
		public static bool CleanCache() => ClearCache();
		/// <summary>
		/// This only reports whether the file exists: no timestamp is touched, and expirationDelay
		/// is never applied to remove old files.
		/// </summary>
		public static bool MarkAsUsed(string url, int version) => IsVersionCached(url, version);
	}

	public struct Hash128
	{
		readonly ulong m_U0, m_U1;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_U0 = ((ulong)u32_1 << 32) | u32_0; m_U1 = ((ulong)u32_3 << 32) | u32_2; }
		public bool isValid => m_U0 != 0 || m_U1 != 0;
		public static Hash128 Parse(string hashString)
		{
			hashString = (hashString ?? "").PadRight(32, '0');
			uint P(int i) => uint.Parse(hashString.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber);
			return new Hash128(P(0), P(1), P(2), P(3));
		}
		public override string ToString() => m_U0.ToString("x16") + m_U1.ToString("x16");
		public override int GetHashCode() => HashCode.Combine(m_U0, m_U1);
		public override bool Equals(object o) => o is Hash128 h && h.m_U0 == m_U0 && h.m_U1 == m_U1;
		public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
		public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }
	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public static GUIContent none => new GUIContent();
	}
	public class GUIStyleState { public Color textColor { get; set; } public Texture2D background { get; set; } }
	public sealed class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// The engine copies the whole style, but only six members are copied here. Font,
		/// fontStyle, richText, the stretch flags, the offsets and the state colours and
		/// backgrounds keep their defaults.
		/// </summary>
		public GUIStyle(GUIStyle other) { if (other == null) return; name = other.name; fontSize = other.fontSize; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; alignment = other.alignment; wordWrap = other.wordWrap; }
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }
		public RectOffset padding { get; set; } = new RectOffset();
		public RectOffset margin { get; set; } = new RectOffset();
		public RectOffset border { get; set; } = new RectOffset();
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public static GUIStyle none => new GUIStyle();
		/// <summary>
		/// The engine measures with the font, but here each character counts as half the font size,
		/// with a floor of 12. For example, "Hello" at fontSize 0 gives 5 × 12 / 2 = 30 wide by 12
		/// high.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) => new Vector2((content?.text?.Length ?? 0) * Math.Max(fontSize, 12) / 2f, Math.Max(fontSize, 12));
		public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
	}
	public sealed class GUISkin : ScriptableObject
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb { get; set; } = new GUIStyle();
	}
	/// <summary>The kinds of immediate mode GUI event the code tells apart.</summary>
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7,
		Layout = 8,
	}

	/// <summary>The immediate mode GUI event being handled; none here, as OnGUI is never run.</summary>
	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
	}

	public class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin { get => s_Skin ??= new GUISkin(); set => s_Skin = value; }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) => false;
		public static bool Button(Rect position, string text, GUIStyle style) => false;
		public static bool Button(Rect position, Texture image) => false;
		public static bool RepeatButton(Rect position, string text) => false;
		public static string TextField(Rect position, string text) => text;
		public static string TextField(Rect position, string text, int maxLength) => text;
		public static string TextArea(Rect position, string text) => text;
		public static bool Toggle(Rect position, bool value, string text) => value;
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() => "";
	}
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
	public class GUILayout
	{
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption();
		public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
		public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption();
		public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption();
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
		public static bool Button(Texture image, params GUILayoutOption[] options) => false;
		public static bool Button(GUIContent content, params GUILayoutOption[] options) => false;
		public static bool RepeatButton(string text, params GUILayoutOption[] options) => false;
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) => false;
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
		public static string TextField(string text, params GUILayoutOption[] options) => text;
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => text;
		public static string TextArea(string text, params GUILayoutOption[] options) => text;
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
	}

	// The Java side exists only on an Android device; here a class can't be found, as on other platforms,
	// unless a stand-in plays it (a class of the same full name in stubs/, as stubs/GoogleSignIn): its
	// methods are then called by name.
	public class AndroidJavaObject : IDisposable
	{
		readonly object m_StandIn;
		public AndroidJavaObject(string className, params object[] args)
		{
			Type standIn = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (standIn == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			m_StandIn = Activator.CreateInstance(standIn, args);
		}
		internal AndroidJavaObject() { }
		public void Dispose() { }
		public void Call(string methodName, params object[] args)
		{
			if (m_StandIn == null) throw new AndroidJavaException("No Java VM");
			m_StandIn.GetType().GetMethod(methodName).Invoke(m_StandIn, args);
		}
		public T Call<T>(string methodName, params object[] args)
		{
			if (m_StandIn == null) throw new AndroidJavaException("No Java VM");
			return (T)m_StandIn.GetType().GetMethod(methodName).Invoke(m_StandIn, args);
		}
		public void CallStatic(string methodName, params object[] args) => throw new AndroidJavaException("No Java VM");
		public T CallStatic<T>(string methodName, params object[] args) => throw new AndroidJavaException("No Java VM");
		public T Get<T>(string fieldName) => throw new AndroidJavaException("No Java VM");
		public void Set<T>(string fieldName, T val) => throw new AndroidJavaException("No Java VM");
		public T GetStatic<T>(string fieldName) => throw new AndroidJavaException("No Java VM");
		public void SetStatic<T>(string fieldName, T val) => throw new AndroidJavaException("No Java VM");
		public IntPtr GetRawObject() => IntPtr.Zero;
		public IntPtr GetRawClass() => IntPtr.Zero;
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className); }
	}
	public class AndroidJavaProxy
	{
		public readonly string javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
		public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
	}
	public sealed class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }
	public delegate void AndroidJavaRunnable();

	public sealed class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; }
		/// <summary>
		/// No packet is sent: the ping reports itself done at once, with time -1, where the engine
		/// waits for a reply.
		/// </summary>
		public bool isDone => true;
		public int time => -1;
		public void DestroyPing() { }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
		/// <summary>
		/// These figures come from the .NET garbage collector, not from the engine's own
		/// allocators, and GetRuntimeMemorySizeLong always gives 0.
		/// </summary>
		public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
		public static long GetTotalReservedMemoryLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
		public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
		public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
		public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
		public static uint GetMonoUsedSize() => GetTotalAllocatedMemory();
		public static long GetRuntimeMemorySizeLong(Object o) => 0;
	}
}

namespace UnityEngine.Playables
{
	public enum PlayState { Paused = 0, Playing = 1 }
	public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
	public class PlayableAsset : ScriptableObject { public virtual double duration => 0; }
	public class PlayableDirector : Behaviour
	{
		public PlayableAsset playableAsset { get; set; }
		public PlayState state { get; private set; }
		public double time { get; set; }
		public double duration => playableAsset != null ? playableAsset.duration : 0;
		public DirectorWrapMode extrapolationMode { get; set; }
		public bool playOnAwake { get; set; } = true;
		public event Action<PlayableDirector> played, paused, stopped;
		/// <summary>
		/// Only state changes and the event is raised. Time never advances and nothing is
		/// evaluated, unlike the engine's director.
		/// </summary>
		public void Play() { state = PlayState.Playing; played?.Invoke(this); }
		public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
		public void Pause() { state = PlayState.Paused; paused?.Invoke(this); }
		public void Resume() => Play();
		public void Stop() { state = PlayState.Paused; time = 0; stopped?.Invoke(this); }
		public void Evaluate() { }
		public void SetGenericBinding(Object key, Object value) { }
	}
}

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		/// <summary>
		/// Nothing here fills this dictionary, so an atlas reports zero sprites, GetSprite gives
		/// null and CanBindTo gives false.
		/// </summary>
		readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
		public int spriteCount => m_Sprites.Count;
		public string tag => name;
		public bool isVariant => false;
		public Sprite GetSprite(string name) => m_Sprites.TryGetValue(name, out var s) ? s : null;
		public int GetSprites(Sprite[] sprites) { int i = 0; foreach (var s in m_Sprites.Values) { if (i >= sprites.Length) break; sprites[i++] = s; } return i; }
		public bool CanBindTo(Sprite sprite) => sprite != null && m_Sprites.ContainsValue(sprite);
	}
	public static class SpriteAtlasManager
	{
		public static event Action<string, Action<SpriteAtlas>> atlasRequested;
		public static event Action<SpriteAtlas> atlasRegistered;
		internal static void Request(string tag, Action<SpriteAtlas> a) => atlasRequested?.Invoke(tag, a);
		internal static void Registered(SpriteAtlas s) => atlasRegistered?.Invoke(s);
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile { string userName { get; } string id { get; } bool isFriend { get; } }
	public interface ILocalUser : IUserProfile { void Authenticate(Action<bool> callback); bool authenticated { get; } bool underage { get; } }
	public interface ISocialPlatform { ILocalUser localUser { get; } }
}

namespace UnityEngine.XR.WSA.Persistence
{
	public class WorldAnchorStore
	{
		public int anchorCount => 0;
		public string[] GetAllIds() => Array.Empty<string>();
		public delegate void GetAsyncDelegate(WorldAnchorStore store);
		/// <summary>
		/// The callback runs synchronously, before GetAsync returns, with a new store that holds no
		/// anchors.
		/// </summary>
		public static void GetAsync(GetAsyncDelegate onCompleted) => onCompleted?.Invoke(new WorldAnchorStore());
	}
}

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}
	// Failed assertions are logged, and thrown when raiseExceptions is set, as in the engine.
	public static class Assert
	{
		public static bool raiseExceptions { get; set; } = true;
		static void Fail(string message, string userMessage)
		{
			Debug.LogAssertion(message + (userMessage != null ? " " + userMessage : ""));
			if (raiseExceptions) throw new AssertionException(message, userMessage);
		}
		public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
		public static void IsNull<T>(T value, string message = null) where T : class { if (value is Object o ? o != null : value != null) Fail("Value was not Null", message); }
		public static void IsNotNull<T>(T value, string message = null) where T : class { if (value is Object o ? o == null : value == null) Fail("Value was Null", message); }
		public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are not equal. Expected: {expected} == {actual}", message); }
		public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are equal. Expected: {expected} != {actual}", message); }
		public static void AreApproximatelyEqual(float expected, float actual, string message = null) { if (!Mathf.Approximately(expected, actual)) Fail($"Values are not close enough. {expected} {actual}", message); }
	}
}
