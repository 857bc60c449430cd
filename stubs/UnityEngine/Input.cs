// Stands in for the Unity engine: Input (keys, mouse, touches, axes, location), Touch, KeyCode,
// TouchScreenKeyboard. There is no device: tests and the Player feed input through
// EngineLoop's InputState, which Input reads for the current frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }
	public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111,
		P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122, Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		Numlock = 300, NumLock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
		JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public TouchType type { get; set; }
		public float radius { get; set; }
	}

	public struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
		public float altitude { get; set; }
		public float horizontalAccuracy { get; set; }
		public float verticalAccuracy { get; set; }
		public double timestamp { get; set; }
	}
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }
	public class LocationService
	{
		public bool isEnabledByUser => false;
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData => default;
		/// <summary>
		/// In this stub every start fails at once; Unity passes through Initializing before Running
		/// or Failed.
		/// </summary>
		public void Start() { status = LocationServiceStatus.Failed; }
		public void Start(float desiredAccuracyInMeters) => Start();
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) => Start();
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	public struct Compass { public float trueHeading => 0; public float magneticHeading => 0; public bool enabled { get; set; } }
	public class Gyroscope { public bool enabled { get; set; } public Quaternion attitude => Quaternion.identity; public Vector3 rotationRate => Vector3.zero; public Vector3 gravity => new Vector3(0, -1, 0); }

	/// <summary>The input of the current frame, set by tests or the Player (there is no device).</summary>
	public static class InputState
	{
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static readonly List<Touch> Touches = new List<Touch>();
		public static Vector3 MousePosition;
		public static string InputString = "";
		public static readonly List<string> Joysticks = new List<string>();
		/// <summary>Clears the one-frame events (key down/up, typed text); EngineLoop calls it after each frame.</summary>
		public static void EndFrame() { Down.Clear(); Up.Clear(); InputString = ""; }
	}

	public static class Input
	{
		static readonly LocationService s_Location = new LocationService();
		static readonly Gyroscope s_Gyro = new Gyroscope();
		public static bool GetKey(KeyCode key) => InputState.Held.Contains(key);
		public static string[] GetJoystickNames() => InputState.Joysticks.ToArray();
		public static bool GetKeyDown(KeyCode key) => InputState.Down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => InputState.Up.Contains(key);
		public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
		public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
		public static bool GetKeyUp(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyUp(k);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static bool GetButton(string name) => InputState.Axes.TryGetValue(name, out var v) && v != 0;
		/// <summary>
		/// Gives true on every frame the axis value is nonzero, not only on the frame the button
		/// goes down as in Unity.
		/// </summary>
		public static bool GetButtonDown(string name) => GetButton(name);
		/// <summary>
		/// Always false in this stub; Unity gives true on the frame the button is released.
		/// </summary>
		public static bool GetButtonUp(string name) => false;
		/// <summary>
		/// Gives the value set in InputState as it stands; Unity smooths GetAxis over frames, so
		/// here it equals GetAxisRaw.
		/// </summary>
		public static float GetAxis(string name) => InputState.Axes.TryGetValue(name, out var v) ? v : 0;
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static bool anyKey => InputState.Held.Count > 0;
		public static bool anyKeyDown => InputState.Down.Count > 0;
		public static Vector3 mousePosition => InputState.MousePosition;
		/// <summary>
		/// Always zero here: the stub has no scroll input to feed.
		/// </summary>
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static bool mousePresent => true;
		public static string inputString => InputState.InputString;
		public static int touchCount => InputState.Touches.Count;
		public static Touch GetTouch(int index) => InputState.Touches[index];
		public static Touch[] touches => InputState.Touches.ToArray();
		public static bool touchSupported => true;
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool imeIsSelected => false;
		public static string compositionString => "";
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static Vector2 compositionCursorPos { get; set; }
		public static Vector3 acceleration => Vector3.zero;
		/// <summary>
		/// Fixed in this stub; Unity reports the device's current orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
		public static LocationService location => s_Location;
		public static Compass compass => default;
		public static Gyroscope gyro => s_Gyro;
		public static bool backButtonLeavesApp { get; set; }
		public static void ResetInputAxes() { InputState.Axes.Clear(); InputState.Held.Clear(); }
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10 }
	public class TouchScreenKeyboard
	{
		public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }
		public static bool isSupported => false;
		public static bool visible => false;
		public static bool hideInput { get; set; }
		public static Rect area => new Rect();
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done => status == Status.Done;
		public bool wasCanceled => status == Status.Canceled;
		public Status status { get; set; } = Status.Visible;
		public int characterLimit { get; set; }
		public RangeInt selection { get; set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0)
			=> shown = new TouchScreenKeyboard { text = text ?? "", active = true, characterLimit = characterLimit };
		// Not the engine's: the keyboard opened last, on which the player's typing (a test's) sets the
		// text and then its status (done or cancelled), as the device's keyboard does.
		public static TouchScreenKeyboard shown { get; private set; }
	}
}
