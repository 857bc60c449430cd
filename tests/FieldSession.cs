using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own hub as the first scene builds it (UIRoot camera, SoundManager, the player, GameSystem, whose
/// Awake adds the SceneManager and its NetManager), with the NetManager's session connected to the
/// in-process stand-in game server, as a finished login leaves it.
/// </summary>
sealed class FieldSession : IDisposable
{
	public readonly GameServer.Server Server = new GameServer.Server(0, 0, null);
	public readonly TcpSocketWrapper Socket = new TcpSocketWrapper();
	public readonly GameObject Player;

	public FieldSession() : this(null)
	{
	}

	/// <param name="scene">Adds to the field scene what a test needs there before the first frame (the player's own parts).</param>
	public FieldSession(Action<GameObject> scene)
	{
		EngineLoop.Reset();
		// A field taken over from an earlier test's open menu starts in play.
		SceneManager.invalidGamePlay = false;
		byte[] consts = MasterDataTests.Entry("SystemDat.zip", "CConstData");
		Assert.True(GlobalResources.GLOBAL_RESOURCES.constData.create(consts, consts.Length));
		// The shipped data holds no weapon category table; a character starts on the first one.
		GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements = new[] { new WeaponCategoryElement { weaponCategoryNo = 1 } };
		GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.element_count = 1;
		var root = new GameObject("UIRoot");
		var camera = new GameObject("2DCamera");
		camera.transform.SetParent(root.transform, false);
		camera.AddComponent<UIRoot>();
		new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
		// The first scene's bundle manager, through which the players load their system motions.
		new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
		// The field scene's own player object, which NetManager finds by its name.
		Player = new GameObject(Module.gxl<string>(1603565623u));
		Player.AddComponent<FieldPlayer>().playerNo = 1;
		Player.AddComponent<PlayerController>();
		scene?.Invoke(Player);
		new GameObject("GameSystem").AddComponent<GameSystem>();
		Assert.True(Socket.setupSocket("localhost", Server.Port));
		// The server that the title's server list chose (group 1), which the field's checks read.
		ServerInfo.currentServerInfo = new ServerInfo(false, 1, "stand-in", "localhost", Server.Port, string.Empty, string.Empty, "localhost/", ProxyWebSiteCode.Jp);
		// Stands for the login that NetManager's own auth finishes (NetManager.14 keeps its socket).
		typeof(NetManager).GetProperty("socketWapper", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(NetManager.inst, Socket);
		// One exchange makes sure the server holds the session before a test's push.
		Assert.True(EngineLoop.RunCoroutine(Socket.exchangePaketStart<BankStatusResponse>((res, e) => { }, new BankStatusRequest()), 2000, 5));
	}

	public void Dispose()
	{
		Socket.closeSocket();
		Server.Dispose();
		ServerInfo.currentServerInfo = null;
		EngineLoop.Reset();
	}
}
