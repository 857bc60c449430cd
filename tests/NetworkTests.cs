using System;
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The session runs against the stand-in game server on the loopback address, each exchange as a
// coroutine stepped by the engine stand-in's frame loop, as the game's callers run it.
[Collection("Engine")]
public class NetworkTests : IDisposable
{
	private readonly GameServer.Server server = new GameServer.Server(0, 0, null);
	private readonly TcpSocketWrapper socket = new TcpSocketWrapper();

	public NetworkTests()
	{
		Assert.True(socket.setupSocket("localhost", server.Port));
	}

	public void Dispose()
	{
		socket.closeSocket();
		server.Dispose();
	}

	private static void Run(IEnumerator routine)
	{
		Assert.True(EngineLoop.RunCoroutine(routine, 2000, 5));
	}

	[Fact]
	public void ExchangeDeliversTheDecodedReplyToItsCallback()
	{
		BankStatusResponse status = null;
		Exception error = new Exception("callback not called");
		Run(socket.exchangePaketStart<BankStatusResponse>((res, e) => { status = res; error = e; }, new BankStatusRequest()));
		Assert.Null(error);
		Assert.Equal(0L, status.money);

		// A kind above 255 travels as the byte 1 and a short, in both directions.
		SyvodexDepositResponsePacket deposit = null;
		Run(socket.exchangePaketStart<SyvodexDepositResponsePacket>((res, e) => deposit = res, new SyvodexDepositRequestPacket(42L)));
		Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, deposit.result);
	}

	[Fact]
	public void SessionStartsWithTheSignedInAccountsAuth()
	{
		var account = new AccountInfo { unique_id = "player-1", token = "token-1" };
		AuthResponse auth = null;
		Run(socket.exchangePaketStart<AuthResponse>((res, e) => auth = res, new AuthRequest(account, ProxyWebSiteCode.Jp)));
		Assert.Equal(16, auth.inResult);
		Assert.False(auth.gmFlag);
	}

	[Fact]
	public void ConcurrentExchangesEachGetTheReplyOfTheirOwnKind()
	{
		BankStatusResponse status = null;
		GuildRoomHouseLayoutGetResponsePacket layout = null;
		Coroutine first = EngineLoop.StartCoroutine(socket.exchangePaketStart<GuildRoomHouseLayoutGetResponsePacket>((res, e) => layout = res, new GuildRoomHouseLayoutGetRequestPacket()));
		Run(socket.exchangePaketStart<BankStatusResponse>((res, e) => status = res, new BankStatusRequest()));
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(first), 2000, 5));
		Assert.NotNull(status);
		Assert.Empty(layout.info);
	}

	[Fact]
	public void UnansweredRequestTimesOutWithNoReply()
	{
		// The server never echoes a player's own chat back.
		ChatResponsePacket reply = new ChatResponsePacket();
		Exception error = null;
		Run(socket.exchangePaketTask<ChatResponsePacket>((res, e) => { reply = res; error = e; }, new ChatRequestPacket("me", "hello", 0), 0.3f));
		Assert.Null(reply);
		Assert.IsType<TimeoutException>(error);
	}

	[Fact]
	public void PushedPacketIsDecodedAndDispatchedAsItArrives()
	{
		// The exchange makes sure the session is registered on the server before the push; its
		// reply also goes to the receive queue, which is emptied here.
		Run(socket.exchangePaketStart<BankStatusResponse>((res, e) => { }, new BankStatusRequest()));
		PacketType queuedType;
		Assert.IsType<BankStatusResponse>(socket.ReceivePacket(out queuedType));
		Assert.Null(socket.ReceivePacket(out queuedType));

		PacketType seenType = PacketType.PACKET_TYPE_NONE;
		ResponsePacket seen = null;
		socket.packetRecieveEvent += (type, packet) => { seenType = type; seen = packet; };

		server.Push(PacketType.PACKET_TYPE_CHAT, (output) =>
		{
			output.WriteByte(1);
			output.WriteByte(0);
			output.WriteByte(7);
			output.WriteStdString("Aki", false);
			output.WriteStdString("hello", false);
			output.WriteByte(0);
		});
		Assert.True(EngineLoop.StepUntil(() => { socket.Pump(); return seen != null; }, 2000, 5));
		Assert.Equal(PacketType.PACKET_TYPE_CHAT, seenType);
		ChatResponsePacket chat = Assert.IsType<ChatResponsePacket>(seen);
		Assert.True(chat.inCharacterIsGm);
		Assert.Equal("Aki", chat.inName);
		Assert.Equal("hello", chat.inMessage);

		Assert.Same(seen, socket.ReceivePacket(out queuedType));
		Assert.Equal(PacketType.PACKET_TYPE_CHAT, queuedType);
	}

	[Fact]
	public void ClosedConnectionEndsTheExchangeWithAnError()
	{
		server.Dispose();
		Exception error = null;
		BankStatusResponse status = new BankStatusResponse();
		Run(socket.exchangePaketTask<BankStatusResponse>((res, e) => { status = res; error = e; }, new BankStatusRequest(), 5f));
		Assert.Null(status);
		Assert.IsType<IOException>(error);
		Assert.False(SocketWrapper.IsConnect(socket));
	}
	// The session as the channel select opens it (ChannelSelectWindow.TitleLogin), reached by
	// the start (the title's start button, character select's login button): NetManager
	// authenticates the signed-in account on the host that the server list names and the field's
	// channels come back over that session. The start's one-off request
	// (Torrelix.ServerAPI.UniqIdExists) went on a socket of its own before the sign-in.
	[Fact]
	public void ChannelSelectsSessionAuthenticatesAndListsTheChannels()
	{
		StartTests.WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			StartTests.SignIn();
			StartTests.Shown<TitleWindowExec>();
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("BTN#Start"), 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Player), 2000, 5));
			lock (log)
			{
				Assert.Contains("game PACKET_TYPE_UNIQ_ID_EXISTS", log.ToString());
				log.GetStringBuilder().Clear();
			}
			// The game server refuses the first sign-in (AuthResponsePacket: result 2, no GM flag, no ban,
			// the terms' agreement time, no creation time): its notice reads what befell, and its Retry signs in again.
			int auths = 0;
			server.Answer(PacketType.PACKET_TYPE_AUTH, (output) =>
			{
				output.WriteByte(auths++ == 0 ? (byte)2 : (byte)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteBool(false);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteLongLong(0);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteBool(false);
				output.WriteBool(false);
				output.WriteStdString(server.Account.TermsAgreedAt, false);
				output.WriteStdString(string.Empty, false);
			});
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("LoginButton"), 2000, 5));
			OkWindowExec refusal = StartTests.Shown<OkWindowExec>();
			Assert.Contains("The game server refused the sign-in.", Array.ConvertAll(refusal.GetComponentsInChildren<UILabel>(), label => label.text));
			Assert.True(Taps.Press("ComfirmationButton"));
			ChannelSelectBar channel = null;
			Assert.True(EngineLoop.StepUntil(() => (channel = UnityEngine.Object.FindObjectOfType<ChannelSelectBar>()) != null && !NetManager.inst.isAuthLogin, 2000, 5));
			Assert.Equal(1, channel.ChannelNo);
			lock (log)
			{
				Assert.Contains("game PACKET_TYPE_AUTH", log.ToString());
				Assert.Contains("game PACKET_TYPE_MOBFIELD_INFO", log.ToString());
			}
		});
	}

	// While the game system's session is connected, NetManager pings the server every ten
	// seconds (its Update's SendPing), and not in between.
	[Fact]
	public void ConnectedSessionPingsTheServerEveryTenSeconds()
	{
		using (var field = new FieldSession())
		{
			var log = new StringWriter();
			field.Server.LogTo = log;
			Func<int> pings = () => { lock (log) return System.Text.RegularExpressions.Regex.Matches(log.ToString(), "PACKET_TYPE_PING").Count; };
			// Frames of the longest step the engine takes (a third of a second).
			EngineLoop.FixedFrameTime = 1f;
			try
			{
				Assert.True(EngineLoop.StepUntil(() => pings() == 1, 60, 20));
				EngineLoop.Step(15);
				Thread.Sleep(200);
				Assert.Equal(1, pings());
				Assert.True(EngineLoop.StepUntil(() => pings() == 2, 40, 20));
			}
			finally
			{
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
}
