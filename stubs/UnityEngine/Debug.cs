// Stands in for the Unity engine: Debug and the log, written to the console.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogger
	{
		void Log(object message);
		bool logEnabled { get; set; }
	}

	sealed class ConsoleLogger : ILogger
	{
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
		public void Log(object message) => Debug.Write(LogType.Log, message, null);
	}

	public static class Debug
	{
		static readonly ConsoleLogger s_Logger = new ConsoleLogger();
		public static ILogger unityLogger => s_Logger;
		public static ILogger logger => s_Logger;
		/// <summary>
		/// Always true here; Unity gives false in a non-development player build.
		/// </summary>
		public static bool isDebugBuild => true;
		public static bool developerConsoleVisible { get; set; }

		internal static void Write(LogType type, object message, string stack)
		{
			if (!s_Logger.logEnabled) return;
			string text = message?.ToString() ?? "Null";
			string prefix = type == LogType.Log ? "" : type + ": ";
			lock (s_Logger)
			{
				if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(prefix + text);
				else Console.Error.WriteLine(prefix + text + (stack != null ? "\n" + stack : ""));
			}
			Application.RaiseLog(text, stack ?? "", type);
		}

		public static void Log(object message) => Write(LogType.Log, message, null);
		/// <summary>
		/// The context object is ignored; Unity uses it to highlight that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message, null);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, null);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, null);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception?.GetType().Name + ": " + exception?.Message, exception?.StackTrace);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void LogAssertion(object message) => Write(LogType.Assert, message, null);
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }
		/// <summary>
		/// Break, ClearDeveloperConsole and the Draw calls do nothing here; Unity pauses the
		/// editor, clears the console and draws lines in the Scene view.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
