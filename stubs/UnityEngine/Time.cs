// Stands in for the Unity engine: Time, read from the machine's clock and advanced by EngineLoop.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	/// <summary>
	/// Time advances only through BeginFrame; here smoothDeltaTime is the raw deltaTime and
	/// fixedTime equals time, unlike Unity, which smooths the one and steps the other by
	/// fixedDeltaTime.
	/// </summary>
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_Skipped;
		static double s_LastReal;
		static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime;

		public static float time => s_Time;
		public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;
		internal static float s_LevelLoadTime;
		public static float unscaledTime => s_UnscaledTime;
		public static float deltaTime => s_DeltaTime;
		public static float unscaledDeltaTime => s_UnscaledDeltaTime;
		public static float smoothDeltaTime => s_DeltaTime;
		public static float fixedTime => s_Time;
		public static float fixedUnscaledTime => s_UnscaledTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static int renderedFrameCount => frameCount;
		public static float realtimeSinceStartup => (float)(s_Clock.Elapsed.TotalSeconds + s_Skipped);
		public static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds + s_Skipped;

		// Called by EngineLoop at the start of each frame.
		internal static void BeginFrame(float fixedFrameTime)
		{
			double real = s_Clock.Elapsed.TotalSeconds;
			double dt = real - s_LastReal;
			if (fixedFrameTime > 0)
			{
				if (dt < fixedFrameTime) s_Skipped += fixedFrameTime - dt;
				dt = fixedFrameTime;
			}
			s_LastReal = real;
			if (frameCount == 0) dt = 0;
			frameCount++;
			float udt = (float)Math.Min(dt, maximumDeltaTime);
			s_UnscaledDeltaTime = udt;
			s_UnscaledTime += udt;
			s_DeltaTime = udt * timeScale;
			s_Time += s_DeltaTime;
		}
	}
}
