// Stands in for the Unity player: loads the game's scripts, creates what the first scene holds
// and steps frames until the game quits, the process is stopped, or the limit given is reached.
// Of the first scene it creates only the objects that the code finds or waits for: the main
// camera, the UI root's 2DCamera (GameSystem finds /UIRoot/2DCamera), the SoundManager with its
// AudioSource, the player object under the name that NetManager, OPCManager, SceneTitle and
// FieldPlayerManager find (FieldPlayer, PlayerController; InitGameSystem waits for
// PlayerController.inst), GameSystem (its Awake makes the SceneManager that the start uses), the
// AtlasResourcesLoader that InitGameSystem finds, and the object carrying GameLogoScene, which
// starts the start sequence.
// Debug.Log output goes to the console.
//
// Use: dotnet run --project stubs/Player -- [--frames N] [--seconds S] [--fps N]
// Settings: UNITY_PERSISTENT_DATA_PATH (PlayerPrefs and saved data), UNITY_DATA_PATH,
// UNITY_PLATFORM (a RuntimePlatform name).
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int maxFrames = int.MaxValue, fps = 0;
		double maxSeconds = double.PositiveInfinity;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--frames": maxFrames = int.Parse(args[i + 1]); break;
				case "--seconds": maxSeconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
				case "--fps": fps = Math.Max(1, int.Parse(args[i + 1])); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}

		var game = Assembly.Load("Assembly-CSharp");
		var logoType = game.GetType("GameLogoScene");
		if (logoType == null)
		{
			Console.Error.WriteLine("GameLogoScene is not in the build yet (see the Compile Remove list in Assembly-CSharp.csproj).");
			return 1;
		}

		bool stop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

		RunInitializeOnLoad(game, RuntimeInitializeLoadType.BeforeSceneLoad);

		// The first scene: a main camera, the UI root, the sound manager, the player, the game
		// system and the logo scene's object.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		var listener = camera.AddComponent<AudioListener>();
		var uiRoot = new GameObject("UIRoot");
		var uiCamera = new GameObject("2DCamera");
		uiCamera.transform.SetParent(uiRoot.transform, false);
		uiCamera.AddComponent<UIRoot>();
		var sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>();
		var player = new GameObject(Module.gxl<string>(1603565623u));
		player.AddComponent<FieldPlayer>();
		player.AddComponent<PlayerController>();
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("AtlasResourcesLoader").AddComponent<AtlasResourcesLoader>();
		var logo = new GameObject("GameLogoScene");
		logo.SetActive(false);
		var script = logo.AddComponent(logoType);
		logoType.GetField("audioListener", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.SetValue(script, listener);
		logo.SetActive(true);

		RunInitializeOnLoad(game, RuntimeInitializeLoadType.AfterSceneLoad);

		var clock = Stopwatch.StartNew();
		for (int frame = 0; frame < maxFrames && !stop && !Application.isQuitting && clock.Elapsed.TotalSeconds < maxSeconds; frame++)
		{
			// the frame rate given on the command line, else the game's Application.targetFrameRate, else 30
			double frameTime = 1.0 / (fps > 0 ? fps : Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			double start = clock.Elapsed.TotalSeconds;
			EngineLoop.Step();
			double wait = frameTime - (clock.Elapsed.TotalSeconds - start);
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
		EngineLoop.Quit();
		Console.Out.Flush();
		return Application.isQuitting ? EngineLoop.ExitCode : 0;
	}

	// Calls the game's [RuntimeInitializeOnLoadMethod] static methods of the given load time, as the player does.
	static void RunInitializeOnLoad(Assembly game, RuntimeInitializeLoadType when)
	{
		Type[] types;
		try { types = game.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
		foreach (var t in types)
			foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
				if (a == null || m.GetParameters().Length != 0) continue;
				var at = a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad || a.loadType == RuntimeInitializeLoadType.AfterAssembliesLoaded
					|| a.loadType == RuntimeInitializeLoadType.BeforeSplashScreen || a.loadType == RuntimeInitializeLoadType.SubsystemRegistration
					? RuntimeInitializeLoadType.BeforeSceneLoad : RuntimeInitializeLoadType.AfterSceneLoad;
				if (at != when) continue;
				try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
	}
}
