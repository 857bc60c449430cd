using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using com.garnorex.auth;

/// <summary>
/// The field as the program reaches it. The player stand-in's own first scene (Program.CreateFirstScene,
/// with Program.OnSceneLoaded for each scene loaded after) runs the game's start against the
/// in-process stand-in server and its web host (002_MyRoom/data), whose account holds one
/// character (Aki, job ID 1); the start's taps (on a device that kept no account: starting afresh,
/// the account typed into the sign-in window or, kept, signing in by itself; then error 34's OK, the
/// terms agreed) bring the title, whose start button opens character select; its login button opens channel select, whose login button enters field 1 through
/// NetManager's own login (StartLogin, LoginTask) with the character chosen. Frames advance a
/// fixed 0.1 s while the start and the login run (their fades and waits), by the clock after.
/// The player's taps: Press (a button of that name as a touch presses it), Hold (the HUD's touch
/// stick), Touch (an NPC or object of the field), all through the player stand-in's Taps.
/// </summary>
sealed class FieldSession : IDisposable
{
	public readonly GameServer.Server Server;
	public readonly GameObject Player;
	readonly string savedHost = GameConstants.WebAPIHttpHost, savedRes = GameConstants.WebResURL;
	readonly LanguageType savedLanguage = StringTable.languageType;
	// What the program logs as an exception while the session runs: the session fails on it as it ends.
	readonly System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>();
	readonly Application.LogCallback onLog;

	/// <param name="content">
	/// What the server holds before the login (its characters, its answers that the login reads:
	/// the quests...), given on the title once the start has loaded the master data.
	/// </param>
	/// <param name="world">The channel select's world button pressed before its login (none: the start's server).</param>
	public FieldSession(Action<GameServer.Server> content = null, string world = null)
	{
		onLog = (text, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text + "\n" + stack); };
		Application.logMessageReceived += onLog;
		EngineLoop.Reset();
		string data = MasterDataTests.DataDir();
		Server = new GameServer.Server(0, 0, data + Path.PathSeparator + Path.Combine(data, "Language"));
		Server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
		Environment.SetEnvironmentVariable("GAMESERVER_HOST", "127.0.0.1");
		Environment.SetEnvironmentVariable("GAMESERVER_PORT", Server.Port.ToString());
		Environment.SetEnvironmentVariable("GAMESERVER_HTTP_PORT", Server.HttpPort.ToString());
		Environment.SetEnvironmentVariable("GAME_ACCOUNT_HOST", "http://127.0.0.1:" + Server.HttpPort + "/");
		Environment.SetEnvironmentVariable("GAME_AUTH_HOST", "http://127.0.0.1:" + Server.HttpPort + "/");
		// The server settings as a program started with these settings reads them: ServerInfo reads
		// them once, as its process starts (the start's settings XML lists no servers), and each
		// session is a new start against a server on ports of its own.
		ServerInfo.currentServerInfo = (ServerInfo)typeof(ServerInfo).GetMethod("FromSetting", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		GameConstants.WebAPIHttpHost = GameConstants.WebResURL = "127.0.0.1:" + Server.HttpPort + "/";
		GlobalResources.XlsDatDateInfo = null;
		// The system effects (the characters' shadow...) that a process's first start loads and
		// keeps: an earlier start's copies are gone with its scene, and this start loads them again
		// as a new process does.
		((CompactDictionary<string, UnityEngine.Object>)typeof(EffectManager).GetField("sysEffectPrehabTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		CharacterSelectWindow.m_ChrListResPacket = null;
		// The room editors' sessions (a room's and the guild room's), which a new process starts without.
		typeof(MyRoomEdit.MyRoomEditManager).GetField("static_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(GuildRoomEdit.GuildRoomEditManager).GetField("static_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The damage view that the first damage shown makes and keeps (an earlier start's is gone with its canvas).
		typeof(UGUI.DamageView).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The wording that an earlier start's language pack loaded: a new process has none until its own start loads it.
		((System.Collections.Generic.Dictionary<string, string>)typeof(StringTable).GetField("wording", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += Program.OnSceneLoaded;
		EngineLoop.FixedFrameTime = 0.1f;
		try
		{
			Program.CreateFirstScene();
			// A device that kept no account starts afresh and signs in; one that kept it signs in by itself.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<InheritingMainWindow>() != null || UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null, 5000, 2));
			if (UnityEngine.Object.FindObjectOfType<InheritingMainWindow>() != null)
			{
				Press("FirstButton");
				Shown<XYAuthUI>();
				// the account typed in, or, kept on the device, signing in by itself after 3 seconds
				if (Taps.Shown("AccountLoginButton") != null) StartTests.EnterTheAccount();
			}
			Shown<OkWindowExec>();
			Press("ComfirmationButton");
			Shown<UGUI.YesNoCancelDialog>();
			Press("_buttons0");
			Shown<TitleWindowExec>();
			content?.Invoke(Server);
			Press("BTN#Start");
			Shown<CharacterSelectWindow>();
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Player), 2000, 2));
			Press("LoginButton");
			Shown<ChannelSelectWindow>();
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ChannelSelectBar>() != null && !NetManager.inst.isAuthLogin, 2000, 2));
			if (world != null)
			{
				int group = ServerInfo.currentServerInfo.serverGroupNo;
				Press(world);
				Assert.True(EngineLoop.StepUntil(() => ServerInfo.currentServerInfo.serverGroupNo != group && UnityEngine.Object.FindObjectOfType<ChannelSelectBar>() != null && !ConnectingDialogBase.IsExist, 2000, 2));
			}
			Press("LoginButton");
			Assert.True(EngineLoop.StepUntil(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 5000, 2));
			Landed();
		}
		catch
		{
			End();
			throw;
		}
		finally
		{
			EngineLoop.FixedFrameTime = 0f;
		}
		Player = PlayerController.inst.gameObject;
	}

	// The first window of the type once it is shown.
	static T Shown<T>() where T : UnityEngine.Object
	{
		T shown = null;
		Assert.True(EngineLoop.StepUntil(() => (shown = UnityEngine.Object.FindObjectOfType<T>()) != null, 5000, 2), typeof(T).Name + " not shown");
		return shown;
	}

	/// <summary>
	/// The server's move of the player's character to that field: the field kept on the account and
	/// the push (MOBFIELDCHANGE) on which NetManager logs in to that field's map.
	/// </summary>
	public void MoveTo(int fieldNo)
	{
		Server.Account.FieldNo = fieldNo;
		Server.Push(PacketType.PACKET_TYPE_MOBFIELDCHANGE, (output) =>
		{
			output.WriteStdString("localhost", false);
			output.WriteInt(Server.Port);
			output.WriteInt(fieldNo);
			output.WriteInt(0);
		});
	}

	/// <summary>
	/// Steps frames (a fixed 0.1 s each) until the player, put above the blank map by the login, has
	/// landed on the field scene's ground and the camera has come to rest behind it.
	/// </summary>
	public static void Landed()
	{
		float frame = EngineLoop.FixedFrameTime;
		EngineLoop.FixedFrameTime = 0.1f;
		CharacterController body = PlayerController.inst.GetComponent<CharacterController>();
		Assert.True(EngineLoop.StepUntil(() => body.isGrounded && body.bounds.min.y < 0.5f, 300, 1), "the player did not land: " + PlayerController.inst.transform.position);
		// and the camera comes to rest behind it
		Vector3 camera = Camera.main.transform.position;
		Assert.True(EngineLoop.StepUntil(() => { Vector3 was = camera; camera = Camera.main.transform.position; return Vector3.Distance(was, camera) < 0.001f; }, 300, 1));
		EngineLoop.FixedFrameTime = frame;
	}

	/// <summary>Presses the shown button of that name as a touch does (Taps.Press), once it is shown.</summary>
	public static void Press(string name)
	{
		Assert.True(EngineLoop.StepUntil(() => Taps.Press(name), 2000, 5), name + " not shown");
	}

	/// <summary>
	/// Presses the shown button of that name and holds it the seconds given before letting go
	/// (Taps.Press), as a finger does on the HUD's shortcut buttons; the frames stepped meanwhile are
	/// the caller's (the coroutine given back ends with the touch).
	/// </summary>
	public static Coroutine Press(string name, float seconds)
	{
		Assert.True(EngineLoop.StepUntil(() => GameObject.Find(name) != null, 2000, 5), name + " not shown");
		return EngineLoop.StartCoroutine(Taps.Press(name, seconds));
	}

	/// <summary>
	/// Holds the HUD's touch stick that way (x right, y forward) for the seconds given, then lets go;
	/// the frames stepped meanwhile are the caller's (the coroutine given back ends with the hold).
	/// </summary>
	public static Coroutine Hold(Vector2 direction, float seconds)
	{
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UGUI.TouchStick>());
		return EngineLoop.StartCoroutine(Taps.Hold(direction, seconds));
	}

	/// <summary>
	/// Walks the player up to the field's NPC or object of that name (the touch stick held its
	/// way in short holds, frames of 0.05 s) and touches it (Touch), as a player does.
	/// </summary>
	public static void Visit(string name)
	{
		FieldPlayerController target = null;
		Assert.True(EngineLoop.StepUntil(() => (target = Array.Find(UnityEngine.Object.FindObjectsOfType<FieldPlayerController>(), each => each.name == name
			|| each is NPCController npc && npc.NpcElement != null && npc.NpcElement.name == name)) != null, 2000, 5), name + " not on the field");
		float frame = EngineLoop.FixedFrameTime;
		EngineLoop.FixedFrameTime = 0.05f;
		WalkTo(target.transform, 3f);
		EngineLoop.Step(5);
		EngineLoop.FixedFrameTime = frame;
		Touch(name);
	}

	/// <summary>
	/// Walks the player with the touch stick towards the field's NPC of that name (its element's
	/// name) until it stands within the metres given (a tap reaches an NPC up to ten metres away).
	/// </summary>
	public static void WalkTo(string name, float metres = 6f)
	{
		NPCController npc = null;
		Assert.True(EngineLoop.StepUntil(() => (npc = Array.Find(UnityEngine.Object.FindObjectsOfType<NPCController>(), each => each.NpcElement != null && each.NpcElement.name == name)) != null, 2000, 5), name + " not on the field");
		WalkTo(npc.transform, metres);
	}

	/// <summary>
	/// Walks the player with the touch stick towards the target, in holds of half a second (shorter
	/// once it is near, so as not to overshoot), until it stands within the metres given.
	/// </summary>
	public static void WalkTo(Transform target, float metres)
	{
		Transform player = PlayerController.inst.transform;
		for (int tries = 0; tries < 40 && Vector3.Distance(Flat(target.position), Flat(player.position)) > metres; tries++)
		{
			Vector3 way = Flat(target.position) - Flat(player.position);
			Vector3 forward = Flat(Camera.main.transform.forward).normalized, right = Flat(Camera.main.transform.right).normalized;
			Coroutine hold = Hold(new Vector2(Vector3.Dot(way, right), Vector3.Dot(way, forward)), Mathf.Min(0.5f, way.magnitude / 10f));
			Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(hold), 2000, 1));
		}
		Assert.True(Vector3.Distance(Flat(target.position), Flat(player.position)) <= metres, "the player did not reach " + target.name + ": " + player.position);
	}

	static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	/// <summary>Touches the field's NPC or object of that name (Taps.Touch), once it stands there.</summary>
	public static void Touch(string name)
	{
		Assert.True(EngineLoop.StepUntil(() => Taps.Touch(name), 2000, 5), name + " not on the field");
	}

	/// <summary>Ends the session; it fails where the program logged an exception meanwhile.</summary>
	public void Dispose()
	{
		End();
		Assert.True(exceptions.Count == 0, "the program logged:\n" + string.Join("\n", exceptions));
	}

	void End()
	{
		Application.logMessageReceived -= onLog;
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= Program.OnSceneLoaded;
		EngineLoop.Reset();
		EngineLoop.FixedFrameTime = 0f;
		Server.Dispose();
		GameConstants.WebAPIHttpHost = savedHost;
		GameConstants.WebResURL = savedRes;
		StringTable.languageType = savedLanguage;
		ServerInfo.currentServerInfo = null;
		foreach (var name in new[] { "GAMESERVER_HOST", "GAMESERVER_PORT", "GAMESERVER_HTTP_PORT", "GAME_ACCOUNT_HOST", "GAME_AUTH_HOST" })
		{
			Environment.SetEnvironmentVariable(name, null);
		}
	}
}
