using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// A signed-in session with the stand-in game server, as the program's start leaves it: the
/// server list names the in-process server and NetManager holds the socket its auth opened.
/// </summary>
public sealed class Session : IDisposable
{
	private readonly GameServer.Server server = new GameServer.Server(0, 0, null);
	private readonly GameObject net = new GameObject("NetManager");
	private readonly ServerInfo saved = ServerInfo.currentServerInfo;
	private readonly bool throwing = EngineLoop.ThrowExceptions;

	public Session()
	{
		EngineLoop.ThrowExceptions = true;
		ServerInfo.currentServerInfo = new ServerInfo { host = "localhost", port = server.Port };
		NetManager manager = net.AddComponent<NetManager>();
		manager.accinfo = new AccountInfo { unique_id = "player-1", token = "token-1" };
		int result = 0;
		Run(manager.StartAuthInternalNoDialog((r, gm) => result = r, new[] { ServerInfo.currentServerInfo.CreateHostAndPort() }));
		Assert.Equal(16, result);
	}

	public void Dispose()
	{
		UnityEngine.Object.DestroyImmediate(net);
		server.Dispose();
		ServerInfo.currentServerInfo = saved;
		EngineLoop.ThrowExceptions = throwing;
	}

	/// <summary>Steps frames until the routine (or the exchange a CommonApi call started) ends.</summary>
	public static void Run(IEnumerator routine)
	{
		Assert.True(EngineLoop.RunCoroutine(routine, 2000, 5));
	}

	public static void Run(YieldInstruction started)
	{
		Run(Wait(started));
	}

	private static IEnumerator Wait(YieldInstruction started)
	{
		yield return started;
	}
}
