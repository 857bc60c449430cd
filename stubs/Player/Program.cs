// Stands in for the Unity player: loads the game's scripts, creates what the first scene holds
// and steps frames until the game quits, the process is stopped, or the limit given is reached.
// Of the first scene it creates only the objects that the code finds or waits for (see
// CreateFirstScene), the scene with the game system once the master data is loaded (see
// LoadInitScene), and as each later scene loads what the code finds in it (see OnSceneLoaded).
// Debug.Log output goes to the console.
//
// The player's taps (Taps), in the order given, each once what it touches is there: --press NAME
// presses the shown object of that name as a touch does (--press NAME,S holds it S seconds, as the
// shortcut bar's buttons need), --menu KIND the main menu's button of that
// MainMenuExec.UIManagerKind, --hold X,Y,S holds the HUD's touch stick that way (x right, y
// forward) S seconds, --touch NAME touches the field's NPC or object of that name, --type NAME,TEXT
// types the text into the shown input field of that name. --call
// Type.Method[:arg,arg...] calls a public method on the first live object of that type once one
// exists (a GameObject argument names the child of that object: a button, the one it holds, else a
// plain one of that name; a method that gives an IEnumerator is run as the object's coroutine).
// --wait S holds the next tap S seconds (while a screen fetches what it shows, as the player waits
// for it).
//
// Use: dotnet run --project stubs/Player -- [--frames N] [--seconds S] [--fps N] [--press NAME[,S]]
//   [--menu KIND] [--hold X,Y,S] [--touch NAME] [--type NAME,TEXT] [--call Type.Method[:args]] [--wait S]...
// Settings: UNITY_PERSISTENT_DATA_PATH (PlayerPrefs and saved data), UNITY_DATA_PATH,
// UNITY_PLATFORM (a RuntimePlatform name).
using System;
using System.Collections;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		int maxFrames = int.MaxValue, fps = 0;
		double maxSeconds = double.PositiveInfinity;
		var calls = new System.Collections.Generic.Queue<string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--frames": maxFrames = int.Parse(args[i + 1]); break;
				case "--seconds": maxSeconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
				case "--fps": fps = Math.Max(1, int.Parse(args[i + 1])); break;
				case "--call": calls.Enqueue(args[i + 1]); break;
				case "--wait": calls.Enqueue("=" + args[i + 1]); break;
				case "--press": case "--menu": case "--hold": case "--touch": case "--type": calls.Enqueue(args[i] + " " + args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}

		var game = typeof(GameLogoScene).Assembly;

		bool stop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

		RunInitializeOnLoad(game, RuntimeInitializeLoadType.BeforeSceneLoad);

		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		CreateFirstScene();

		RunInitializeOnLoad(game, RuntimeInitializeLoadType.AfterSceneLoad);

		var clock = Stopwatch.StartNew();
		double held = -1; // when the wait at the head of the taps ends
		Coroutine holding = null; // the stick held by the tap at the head of the taps
		for (int frame = 0; frame < maxFrames && !stop && !Application.isQuitting && clock.Elapsed.TotalSeconds < maxSeconds; frame++)
		{
			// the frame rate given on the command line, else the game's Application.targetFrameRate, else 30
			double frameTime = 1.0 / (fps > 0 ? fps : Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			double start = clock.Elapsed.TotalSeconds;
			EngineLoop.Step();
			if (calls.Count > 0 && calls.Peek()[0] == '=')
			{
				if (held < 0) held = clock.Elapsed.TotalSeconds + double.Parse(calls.Peek().Substring(1), System.Globalization.CultureInfo.InvariantCulture);
				if (clock.Elapsed.TotalSeconds >= held) { calls.Dequeue(); held = -1; }
			}
			else if (calls.Count > 0 && calls.Peek().StartsWith("--hold "))
			{
				if (holding == null)
				{
					float[] hold = calls.Peek().Substring(7).Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
					Console.WriteLine("[player] " + calls.Peek());
					holding = EngineLoop.StartCoroutine(Taps.Hold(new Vector2(hold[0], hold[1]), hold[2]));
				}
				if (EngineLoop.IsDone(holding)) { calls.Dequeue(); holding = null; }
			}
			else if (calls.Count > 0 && calls.Peek().StartsWith("--press ") && calls.Peek().Contains(','))
			{
				// --press NAME,S: the button held S seconds, once it is shown
				string[] press = calls.Peek().Substring(8).Split(',');
				if (holding == null && Taps.Shown(press[0]) != null)
				{
					Console.WriteLine("[player] " + calls.Peek());
					holding = EngineLoop.StartCoroutine(Taps.Press(press[0], float.Parse(press[1], System.Globalization.CultureInfo.InvariantCulture)));
				}
				if (holding != null && EngineLoop.IsDone(holding)) { calls.Dequeue(); holding = null; }
			}
			else if (calls.Count > 0 && calls.Peek().StartsWith("--") ? Tap(calls.Peek()) : calls.Count > 0 && Tap(game, calls.Peek())) calls.Dequeue();
			double wait = frameTime - (clock.Elapsed.TotalSeconds - start);
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
		EngineLoop.Quit();
		Console.Out.Flush();
		return Application.isQuitting ? EngineLoop.ExitCode : 0;
	}

	// The first scene: a main camera, the UI root (its 2DCamera NGUI's orthographic UI camera, whose
	// view SkillMenuWindow.CameraSetting takes), the sound manager, the atlas loader, the asset
	// bundle manager that it loads through (CommonApi.InitAssetBundleManagerStart reuses it), the
	// event system that the main UI's focus selects through, the objects
	// the start's dialogs hang on (Capsule, Command, RestartGame) and, last, the logo scene's object
	// (tests/StartTests runs the start from here too).
	public static void CreateFirstScene()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		var listener = camera.AddComponent<AudioListener>();
		CreateUiCamera();
		var sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>();
		new GameObject("AtlasResourcesLoader").AddComponent<AtlasResourcesLoader>();
		new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		EngineLoop.StartCoroutine(LoadInitScene());
		new GameObject("Capsule").AddComponent<SceneScript>();
		new GameObject("Command");
		new GameObject("RestartGame");
		var logo = new GameObject("GameLogoScene");
		logo.SetActive(false);
		var script = logo.AddComponent<GameLogoScene>();
		typeof(GameLogoScene).GetField("audioListener", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, listener);
		logo.SetActive(true);
	}

	// The scene that holds the game system, the player (under the name that NetManager, OPCManager,
	// SceneTitle and FieldPlayerManager find, with the character controller that its control moves
	// it by, and the audio listener that the field's sounds are heard from once the field's map has
	// dropped the main camera's: PlayerController, SoundManager.MainCameraListenerDelete), the
	// shortcuts, the camera work that the player's control setting finds and the canvas of the UI
	// kept across scenes that UIManager.AllUIDelete clears (CommonUICanvas). The first three read
	// the master data in Awake, GameLogoScene waits
	// for GameSystem before it drops its listener and InitGameSystem uses the SceneManager (which
	// GameSystem makes) from the server time on. Neither the scene nor the call
	// that loads it is in the tree; it is loaded here once the start has loaded the master data.
	// The scene's objects other than GameSystem stand under its "ManagerRoot", which the
	// SceneManager that GameSystem makes takes under its own object, kept across scene loads. The
	// player holds its body and carries its camera control (PlayerCamera finds the PlayerController beside it), off
	// until the login turns it on.
	public static IEnumerator LoadInitScene()
	{
		yield return new WaitUntil(() => GlobalResources.GLOBAL_RESOURCES.constData != null && GlobalResources.GLOBAL_RESOURCES.constData.elements != null);
		var root = new GameObject("ManagerRoot");
		var player = new GameObject(Module.gxl<string>(1603565623u)) { layer = TorrelixLayerMask.inst.PLAYER };
		player.transform.SetParent(root.transform, false);
		// The project's physics settings: the player's layer collides with the ground's only.
		for (int layer = 0; layer < 32; layer++)
		{
			Physics.IgnoreLayerCollision(TorrelixLayerMask.inst.PLAYER, layer, layer != TorrelixLayerMask.inst.GROUND && layer != TorrelixLayerMask.inst.MOVE_FLOOR);
		}
		player.AddComponent<CharacterController>();
		player.AddComponent<AudioListener>();
		var fieldPlayer = player.AddComponent<FieldPlayer>();
		var controller = player.AddComponent<PlayerController>();
		controller.fieldPlayer = fieldPlayer;
		// The body the scene's player holds until the login dresses it: its Animation is the
		// controller's charAnim (the login's InitPC resets its motions before the avatar is made).
		var body = new GameObject("Body");
		body.transform.SetParent(player.transform, false);
		controller.charAnim = body.AddComponent<Animation>();
		player.AddComponent<PlayerCamera>().enabled = false;
		var shortCuts = new GameObject("ShortCutManager");
		shortCuts.transform.SetParent(root.transform, false);
		shortCuts.AddComponent<ShortCutManager>();
		var cameraWork = new GameObject("TargetCameraWork");
		cameraWork.transform.SetParent(root.transform, false);
		cameraWork.AddComponent<TargetCameraWork>();
		new GameObject("CommonUICanvas").transform.SetParent(root.transform, false);
		new GameObject("GameSystem").AddComponent<GameSystem>();
	}

	// The UI root and its 2DCamera, which carries NGUI's UIRoot and the orthographic UI camera.
	static GameObject CreateUiCamera()
	{
		var uiCamera = new GameObject("2DCamera");
		uiCamera.transform.SetParent(new GameObject("UIRoot").transform, false);
		uiCamera.AddComponent<UIRoot>();
		uiCamera.AddComponent<Camera>().orthographic = true;
		uiCamera.AddComponent<UICamera>();
		return uiCamera;
	}

	// What each later scene holds that the code finds in it (the scenes are engine scenes, not in
	// the tree): each its main camera with the listener, the UI root (its 2DCamera the UI camera, as
	// in the first scene, with the input blocker that OKWindow.SetModal finds beside the windows made under it) and the event system; the
	// title (loaded under its hidden name, and as "GameStart") its title window object; character
	// select its window manager; character making ("CharacterCreate", and its hidden name) its
	// window manager, the touch manager and the camera that the manager moves; a field (any other
	// name: NetManager's map change loads one) its ground (the blank map has none; the login puts the
	// player above it and it lands there, where the field's NPCs and portals stand) and, on the
	// tutorial's fields (as TutorialFlowManager.IsGeneratable reads them), the tutorial manager.
	public static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		if (mode != UnityEngine.SceneManagement.LoadSceneMode.Single) return;
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		var uiCamera = CreateUiCamera();
		var block = new GameObject("UiBlockObject");
		block.transform.SetParent(uiCamera.transform, false);
		block.AddComponent<BoxCollider>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		Console.WriteLine("[player] scene " + scene.name);
		if (scene.name == Module._titleScene_PATH || scene.name == "GameStart")
		{
			var title = UnityEngine.Object.Instantiate(Resources.Load<TitleWindowExec>("Title"));
			title.gameObject.AddComponent<SceneTitle>();
		}
		else if (scene.name == "CharacterSelect")
		{
			new GameObject("CharacterSelectWindowManager").AddComponent<CharacterSelectWindowManager>();
		}
		else if (scene.name == "CharacterCreate" || scene.name == Module._charaMakingScene_PATH)
		{
			new GameObject("TouchManager").AddComponent<TouchManager>();
			new GameObject("ChrMarked_A_ST_S");
			new GameObject("CharacterCreateWindowManager").AddComponent<CharacterCreateWindowManager>();
		}
		else
		{
			var ground = new GameObject("Ground") { layer = TorrelixLayerMask.inst.GROUND };
			var floor = ground.AddComponent<BoxCollider>();
			floor.center = new Vector3(0f, -0.5f, 0f);
			floor.size = new Vector3(10000f, 1f, 10000f);
			if (NetManager.inst != null)
			{
				EngineLoop.StartCoroutine(TutorialManagerOnItsFields(NetManager.inst.channelFieldNo));
			}
		}
	}

	// The field scene's tutorial manager, on the tutorial's fields: every field loads the same
	// scene here, so it is placed once the map change has taken the field's number (just after
	// the scene loads; or the change has ended, on the same field).
	static IEnumerator TutorialManagerOnItsFields(int before)
	{
		yield return new WaitUntil(() => NetManager.inst == null || NetManager.inst.channelFieldNo != before || !NetManager.inst.duringFieldChange);
		if (NetManager.inst != null && TutorialFlowManager.IsGeneratable(NetManager.inst.channelFieldNo))
		{
			new GameObject("TutorialManager").AddComponent<TutorialManager>();
		}
	}

	// A script of the first scene that is not in the tree; the start's error dialog runs its
	// coroutines on the one that Capsule carries.
	sealed class SceneScript : MonoBehaviour { }

	// Presses, touches or presses the menu entry as the tap says (Taps); false while what it
	// touches is not there.
	static bool Tap(string tap)
	{
		string[] parts = tap.Split(new[] { ' ' }, 2);
		bool done = parts[0] == "--press" ? Taps.Press(parts[1])
			: parts[0] == "--menu" ? Taps.Menu((MainMenuExec.UIManagerKind)Enum.Parse(typeof(MainMenuExec.UIManagerKind), parts[1]))
			: parts[0] == "--type" ? Taps.Type(parts[1].Substring(0, parts[1].IndexOf(',')), parts[1].Substring(parts[1].IndexOf(',') + 1))
			: Taps.Touch(parts[1]);
		if (done) Console.WriteLine("[player] " + tap);
		return done;
	}

	// Calls Type.Method[:args] on the first live object of the type; false while there is none.
	static bool Tap(Assembly game, string call)
	{
		string[] parts = call.Split(new[] { ':' }, 2);
		int dot = parts[0].LastIndexOf('.');
		string typeName = parts[0].Substring(0, dot);
		var type = game.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
		var target = UnityEngine.Object.FindObjectOfType(type);
		if (target == null) return false;
		string[] values = parts.Length > 1 ? parts[1].Split(',') : new string[0];
		var method = type.GetMethods().First(m => m.Name == parts[0].Substring(dot + 1) && m.GetParameters().Length == values.Length);
		Console.WriteLine("[player] " + call);
		object result = method.Invoke(target, method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, values[i])
			: p.ParameterType == typeof(GameObject) ? Button(((Component)target).transform, values[i])
			: Convert.ChangeType(values[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
		if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
		return true;
	}

	// The button of that name under the object tapped: the one it holds, else a plain one (a blank
	// child made on looking it up would take on what the window asks of it, such as character
	// select's bar, where a button holds none).
	static GameObject Button(Transform window, string name)
	{
		foreach (Transform child in window)
			if (child.name == name) return child.gameObject;
		var button = new GameObject(name);
		button.transform.SetParent(window, false);
		return button;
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
