using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// A NetManager signed in to the in-process stand-in game server through its own auth path
/// (StartAuthInternalNoDialog), as the menus find it in the field; each exchange a coroutine
/// stepped by the engine stand-in's frame loop.
/// </summary>
internal sealed class StandInSession : IDisposable
{
	public readonly GameServer.Server Server = new GameServer.Server(0, 0, null);
	public readonly NetManager Net;

	/// <param name="withGameSystem">
	/// Start the GameSystem of the first scene first (menu icons, UI manager, login bonus); its
	/// SceneManager makes the NetManager that signs in.
	/// </param>
	public StandInSession(bool withGameSystem = false)
	{
		ServerInfo.currentServerInfo = new ServerInfo(false, 1, "stand-in", "localhost", Server.Port, string.Empty, string.Empty, "localhost/", ProxyWebSiteCode.Jp);
		AccountInfo.inst = new AccountInfo { unique_id = "player-1", token = "token-1" };
		byte[] constants = MasterDataTests.Entry("SystemDat.zip", "CConstData");
		Assert.True(GlobalResources.GLOBAL_RESOURCES.constData.create(constants, constants.Length));
		if (withGameSystem)
		{
			StartGameSystem();
			Net = NetManager.inst;
		}
		else
		{
			Net = new GameObject("NetManager").AddComponent<NetManager>();
		}
		int result = 0;
		Run(Net.StartAuthInternalNoDialog((code, gm) => result = code, new[] { new HostAndPort("localhost", Server.Port) }));
		Assert.Equal(16, result);
	}

	// The GameSystem with what its Awake reads: the sound manager and the UI root (and the
	// constant table). With no field loaded its field managers log errors, as the engine does, and the rest
	// runs on.
	private void StartGameSystem()
	{
		sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>();
		uiRoot = new GameObject("UIRoot");
		new GameObject("2DCamera").AddComponent<UIRoot>().transform.SetParent(uiRoot.transform, false);
		gameSystem = new GameObject("GameSystem");
		gameSystem.AddComponent<GameSystem>();
	}

	private GameObject sound, uiRoot, gameSystem;

	public static void Run(IEnumerator routine)
	{
		Assert.True(EngineLoop.RunCoroutine(routine, 2000, 5));
	}

	/// <summary>Steps frames until the coroutine (or the exchange a CommonApi call started) ends.</summary>
	public static void Wait(YieldInstruction started)
	{
		Run(Await(started));
	}

	private static IEnumerator Await(YieldInstruction started)
	{
		yield return started;
	}

	public void Dispose()
	{
		if (gameSystem != null)
		{
			UnityEngine.Object.DestroyImmediate(gameSystem);
			UnityEngine.Object.DestroyImmediate(uiRoot);
			UnityEngine.Object.DestroyImmediate(sound);
			GameSystemBase.uiRoot = null;
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(Net.gameObject);
		}
		NetManager.inst = null;
		Server.Dispose();
		ServerInfo.currentServerInfo = null;
		GlobalResources.GLOBAL_RESOURCES.constData.dispose();
	}
}
