using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using com.garnorex.auth;

// The start and its sign-in, through the project's own classes under the engine stand-in.
[Collection("Engine")]
public class StartTests : IDisposable
{
	private readonly string saved = EngineLoop.PersistentDataPath;
	private readonly string folder = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));

	public StartTests()
	{
		Directory.CreateDirectory(folder);
		EngineLoop.PersistentDataPath = folder;
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		PlayerPrefs.DeleteAll();
		EngineLoop.PersistentDataPath = saved;
		Directory.Delete(folder, true);
	}

	// The account a sign-in saved is what the next launch's automatic sign-in reads back,
	// stored encrypted, and a cancelled automatic sign-in forgets it.
	[Fact]
	public void SavedAccountIsReadBackByTheNextLaunchAndForgottenWhenCleaned()
	{
		var signIn = new AccountData();
		Assert.Equal(string.Empty, signIn.NorvelinUserName);
		signIn.SaveNorvelinUserName("13800000000");
		signIn.SaveNorvelinPassword("secret-pass");
		Assert.DoesNotContain("secret-pass", PlayerPrefs.GetString("NorvelinAccountPrefs"));

		var nextLaunch = new AccountData();
		Assert.Equal("13800000000", nextLaunch.NorvelinUserName);
		Assert.Equal("secret-pass", nextLaunch.NorvelinPassword);

		nextLaunch.CleanLocalAccountData();
		Assert.Equal(string.Empty, new AccountData().NorvelinPassword);
	}

	// Runs the body on the first scene as the player program makes it (scenes loaded later get their
	// objects as the program gives them) on a new device (its saved data a folder of its own),
	// against the stand-in server (the game server, the web host serving 002_MyRoom/data and the
	// sign-in's account, auth and SMS hosts; a resources folder given is served too), whose log the
	// body reads; the settings are put back after.
	internal static void WithStart(Action<GameServer.Server, StringWriter> body, string resources = null)
	{
		string savedData = EngineLoop.PersistentDataPath;
		string device = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(device);
		EngineLoop.PersistentDataPath = device;
		PlayerPrefs.DeleteAll();
		string data = MasterDataTests.DataDir();
		string savedHost = GameConstants.WebAPIHttpHost, savedRes = GameConstants.WebResURL;
		var savedServer = ServerInfo.currentServerInfo;
		var log = new StringWriter();
		using (var server = new GameServer.Server(0, 0, data + Path.PathSeparator + Path.Combine(data, "Language") + (resources == null ? "" : Path.PathSeparator + resources)) { LogTo = log })
		{
			Environment.SetEnvironmentVariable("GAMESERVER_HOST", "127.0.0.1");
			Environment.SetEnvironmentVariable("GAMESERVER_PORT", server.Port.ToString());
			Environment.SetEnvironmentVariable("GAMESERVER_HTTP_PORT", server.HttpPort.ToString());
			Environment.SetEnvironmentVariable("GAME_ACCOUNT_HOST", "http://127.0.0.1:" + server.HttpPort + "/");
			Environment.SetEnvironmentVariable("GAME_AUTH_HOST", "http://127.0.0.1:" + server.HttpPort + "/");
			Environment.SetEnvironmentVariable("GAME_SMS_HOST", "http://127.0.0.1:" + server.HttpPort + "/");
			// The server settings as a program started with them reads them (once, as its process starts).
			ServerInfo.currentServerInfo = (ServerInfo)typeof(ServerInfo).GetMethod("FromSetting", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			GameConstants.WebAPIHttpHost = GameConstants.WebResURL = "127.0.0.1:" + server.HttpPort + "/";
			GlobalResources.XlsDatDateInfo = null;
			// A new program holds no character list yet.
			CharacterSelectWindow.m_ChrListResPacket = null;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += Program.OnSceneLoaded;
			var exceptions = new System.Collections.Generic.List<string>();
			Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text + "\n" + stack); };
			Application.logMessageReceived += onLog;
			try
			{
				Program.CreateFirstScene();
				body(server, log);
				Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
			}
			finally
			{
				Application.logMessageReceived -= onLog;
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= Program.OnSceneLoaded;
				GameConstants.WebAPIHttpHost = savedHost;
				GameConstants.WebResURL = savedRes;
				ServerInfo.currentServerInfo = savedServer;
				foreach (var name in new[] { "GAMESERVER_HOST", "GAMESERVER_PORT", "GAMESERVER_HTTP_PORT", "GAME_ACCOUNT_HOST", "GAME_AUTH_HOST", "GAME_SMS_HOST" }) Environment.SetEnvironmentVariable(name, null);
				EngineLoop.Reset();
				PlayerPrefs.DeleteAll();
				EngineLoop.PersistentDataPath = savedData;
				Directory.Delete(device, true);
			}
		}
	}

	// The first window of the type once it is shown.
	internal static T Shown<T>() where T : UnityEngine.Object
	{
		T shown = null;
		Assert.True(EngineLoop.StepUntil(() => (shown = UnityEngine.Object.FindObjectOfType<T>()) != null, 10000, 5));
		return shown;
	}

	// The start, run as the player runs it (the first scene's GameLogoScene, frames stepped)
	// against the stand-in server, downloads the settings and, on a device with no account yet,
	// asks whether to carry an account over; starting afresh leads to the sign-in window, where the
	// account given (after an empty password, refused, and the sign-in's waiting window cancelled)
	// signs in with the stand-in's account and auth services and fills AccountInfo;
	// the start then runs on to the system data's revision date, the game system's scene, the game
	// server's sign-in, the main UI, the KPI event, the server version check and the terms of
	// service, whose choice dialog waits for the player; agreed to, the start is done and the logo
	// scene moves on to character making (the account has no character yet).
	[Fact]
	public void StartDownloadsTheSettingsThenANewDeviceIsAskedToCarryAnAccountOverAndSignsIn()
	{
		string data = MasterDataTests.DataDir();
		WithStart((server, log) =>
		{
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<InheritingMainWindow>() != null, 3000, 5));
			Assert.NotNull(TorrelixSetting.Instance);
			Assert.True(Taps.Press("FirstButton"));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<com.garnorex.auth.XYAuthUI>() != null, 3000, 5));
			Assert.False(CommonApi.GetInitGameSystemTask().IsDoneInit);
			var auth = UnityEngine.Object.FindObjectOfType<GarnorexAuth.Norvelin>();
			// An empty password is refused (the sign-in's waiting window, which the player cancels;
			// it offers no confirm button).
			FieldSession.Press("AccountLoginButton");
			Assert.True(Taps.Type("m_nameInput", "13800000000"));
			FieldSession.Press("m_OKButton");
			Assert.Null(Taps.Shown("AccountLoginButton"));
			Assert.Null(Taps.Shown("m_OKButton"));
			FieldSession.Press("CancelButton");
			Assert.True(string.IsNullOrEmpty(auth.garnorexID));
			EnterTheAccount();
			Assert.True(EngineLoop.StepUntil(() => AccountInfo.default_garnorex_id != null && AccountInfo.default_garnorex_id == auth.garnorexID, 3000, 5));
			Assert.False(string.IsNullOrEmpty(AccountInfo.default_garnorex_token));
			// The start runs on through the version check, master data, maintenance and server time
			// (the SceneManager of the game system's scene) to the system data's revision date.
			string revision = File.ReadAllLines(Path.Combine(data, "index.txt"))[0];
			Assert.True(EngineLoop.StepUntil(() => GlobalResources.XlsDatDateInfo == revision, 3000, 5));
			// The language pack is the device's (English). The title sound's asset bundle is not there (its path
			// ends in a hidden string), so the start shows error 34 and waits for the player's OK;
			// then the game server's sign-in (StartAuth), the start's web checks and EndAuth run,
			// and the main UI is created and joined to the game system (the chat menu's fixed-chat
			// cells numbered through the three lists); the KPI event follows.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null, 10000, 5));
			Assert.True(GameSystemBase.isInitFinished);
			Assert.True(Taps.Press("ComfirmationButton"));
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("game PACKET_TYPE_KPIEVENT"); }, 3000, 5));
			Assert.NotNull(PlayerController.inst);
			var cells = UnityEngine.Object.FindObjectsOfType<UGUI.FixedChatCell>();
			Assert.Equal(15, cells.Length);
			Assert.Contains(cells, cell => cell.message == GameSystem.inst.fixedChatMessageList.data3[4]);
			// The server's version (the settings' version file) is no older than the client's
			// compatible one (the client's private module resource); the account has not agreed
			// to the terms yet, so their pages are fetched and the choice is asked.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.YesNoCancelDialog>() != null, 3000, 5));
			Assert.Equal("1.0.0", GameSystemBase.serverVersion);
			Assert.False(GameSystemBase.isOldVerServer);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<TermManager>());
			Assert.False(CommonApi.GetInitGameSystemTask().IsDoneInit);
			Assert.True(Taps.Press("_buttons0"));
			Assert.True(EngineLoop.StepUntil(() => CommonApi.GetInitGameSystemTask().IsDoneInit, 3000, 5));
			// The new account has no character yet: the logo scene opens character making.
			Assert.Equal(0, CommonApi.GetInitGameSystemTask().charaCount);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Module._charaMakingScene_PATH, 3000, 5));
		});
	}

	// From the start to the field as the player goes (the README's run): past the
	// start (the sign-in, error 34's OK, the terms agreed) the new account goes to character making,
	// whose make button, the name typed and its confirmation make the first character and log in
	// with it: the character is chosen, the field entered and its scene loaded, with the player on
	// it in the character's name and looks and its shortcut bar loaded.
	[Fact]
	public void NewAccountMakesItsFirstCharacterAndEntersTheFieldWithIt()
	{
		WithStart((server, log) =>
		{
			MakeTheFirstCharacterAndEnterTheField();
			Assert.Equal("LoginTask", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Equal(1, SceneManager.currentField.field_no);
			Assert.Equal("Aki", NetManager.inst.mainPlayer.playerName);
			Assert.Equal(server.Account.Find(1).no, PlayerController.inst.playerStatus.charaNo);
			Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.GetAvatar != null, 2000, 5));
			lock (log) Assert.Contains("game PACKET_TYPE_CHRCHANGE", log.ToString());
			// The entry loaded the character's shortcut bar, a first login's default (the wave
			// emotion first, the attack fourth).
			Assert.Equal(ShortcutKind.Emotion, ShortCutManager.m_inst.shortcutControllers[0].kind);
			Assert.Equal(ShortcutKind.Attack, ShortCutManager.m_inst.shortcutControllers[3].kind);
		});
	}

	// An account that holds a character goes from the start to the title, whose
	// start button opens character select; its login button opens the channel select with the
	// character chosen, whose channel list comes from the server (its title in the start's
	// language pack; with every channel full, its login shown on the full channel chosen; then
	// channel 1 full, whose login it hides, while character select's login under it
	// opens no second one), and its login button enters the
	// field on the channel chosen (2) with the player on it; the channel select closes.
	[Fact]
	public void TitleCharacterSelectAndChannelSelectEnterTheFieldWithTheCharacter()
	{
		WithStart((server, log) =>
		{
			GameServer.Account.Character aki = server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			SignIn();
			Shown<TitleWindowExec>();
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("BTN#Start"), 2000, 5));
			CharacterSelectWindow select = Shown<CharacterSelectWindow>();
			Listed(1);
			// Its back key asks whether to go back to the title; No stays.
			InputState.Down.Add(KeyCode.Escape);
			YesNoWindow back = Shown<YesNoWindow>();
			Assert.Contains(back.GetComponentsInChildren<UILabel>(), label => label.text == "Go back to the title screen?");
			Assert.True(Taps.Press("Button_NG"));
			Assert.True(EngineLoop.StepUntil(() => back == null, 2000, 5));
			// Asked again, the back key leaves the question, which the same press does not ask again.
			InputState.Down.Add(KeyCode.Escape);
			back = Shown<YesNoWindow>();
			EngineLoop.Step(5);
			InputState.Down.Add(KeyCode.Escape);
			Assert.False(EngineLoop.StepUntil(() => back == null && UnityEngine.Object.FindObjectOfType<YesNoWindow>() != null, 100, 5));
			Assert.True(back == null);
			// First every channel is full: the login stays shown on the full channel chosen, and each
			// bar names its channel in closed brackets before its traffic.
			Action<int> channels = (free) => server.Answer(PacketType.PACKET_TYPE_MOBFIELD_INFO, (output) =>
			{
				output.WriteShort(2);
				for (int no = 1; no <= 2; no++)
				{
					output.WriteInt(1);
					output.WriteInt(no);
					output.WriteInt(no == free ? 0 : 100);
				}
			});
			channels(0);
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("LoginButton"), 2000, 5));
			ChannelSelectWindow channel = Shown<ChannelSelectWindow>();
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ChannelSelectBar>() != null && !NetManager.inst.isAuthLogin, 2000, 5));
			EngineLoop.Step(2);
			Assert.True(Array.Find(channel.GetComponentsInChildren<Transform>(true), part => part.name == "LoginButton").gameObject.activeInHierarchy);
			Assert.EndsWith("(Ch.1)<color=#FF0000>Crowded</color>", Array.Find(UnityEngine.Object.FindObjectsOfType<ChannelSelectBar>(), bar => bar.ChannelNo == 1).Label);
			// Its title in the language pack that the start loaded (the device's, English).
			Assert.StartsWith("Channel Select", channel.transform.Find("m_TitleLabelCom").GetComponent<UILabel>().text);
			// Channel 1 full and 2 free from here on.
			channels(2);
			// Its back button closes it and gives character select back, whose login opens it again.
			Assert.True(Taps.Press("CancelButton"));
			Assert.True(EngineLoop.StepUntil(() => !channel, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("LoginButton"), 2000, 5));
			channel = Shown<ChannelSelectWindow>();
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ChannelSelectBar>() != null && !NetManager.inst.isAuthLogin, 2000, 5));
			// On the full channel 1, chosen first, it hides its login: character select's login under it
			// opens no second channel select.
			Assert.True(Taps.Press("LoginButton"));
			Assert.False(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectsOfType<ChannelSelectWindow>().Length > 1, 300, 5));
			Taps.Press(Array.Find(UnityEngine.Object.FindObjectsOfType<ChannelSelectBar>(), bar => bar.ChannelNo == 2).gameObject);
			Assert.True(Taps.Press("LoginButton"));
			Assert.True(EngineLoop.StepUntil(() => NetManager.inst.isLogin, 10000, 5));
			Assert.Equal("LoginTask", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Equal(1, SceneManager.currentField.field_no);
			Assert.Equal("Aki", NetManager.inst.mainPlayer.playerName);
			Assert.Equal(aki.no, PlayerController.inst.playerStatus.charaNo);
			Assert.Equal(2, server.Account.Channel);
			Assert.False(channel);
		});
	}

	// The connection lost in the field (the server closes it): the session finds it lost and
	// asks the player to connect again; the player's OK signs in again and re-enters the field on
	// the same channel with the same character.
	[Fact]
	public void ALostConnectionIsFoundAndTheReloginReentersTheField()
	{
		WithStart((server, log) =>
		{
			MakeTheFirstCharacterAndEnterTheField();
			int channel = NetManager.inst.channelNo;
			// The server's log from here on.
			lock (log) log.GetStringBuilder().Clear();
			server.Drop();
			Shown<OkWindowExec>();
			Assert.True(Taps.Press("ComfirmationButton"));
			// Signed in again, the login enters the field anew and ends logged in.
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("game PACKET_TYPE_MOBFIELD_IN"); }, 10000, 5));
			Assert.True(EngineLoop.StepUntil(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 10000, 5));
			lock (log) Assert.Contains("game PACKET_TYPE_AUTH", log.ToString());
			Assert.Equal(1, NetManager.inst.channelFieldNo);
			Assert.Equal(channel, NetManager.inst.channelNo);
			Assert.Equal("Aki", NetManager.inst.mainPlayer.playerName);
		});
	}

	// A second character made from character select: its empty bar opens character making,
	// whose cancel button, confirmed, goes back to character select; opened again, its female and
	// then male buttons, make button, the name typed and its confirmation make the character, and
	// character select, opened again, lists it after the first, male.
	[Fact]
	public void CharacterSelectsEmptyBarMakesACharacterThatTheSelectThenLists()
	{
		WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			SignIn();
			Shown<TitleWindowExec>();
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("BTN#Start"), 2000, 5));
			// Making's cancel button, its question answered yes, goes back to character select.
			Taps.Press(Array.Find(Listed(1), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Empty).gameObject);
			Shown<CharacterCreateWindowManager>();
			// (tapped once making answers)
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("CommonButtonCancel") && UnityEngine.Object.FindObjectOfType<YesNoWindow>() != null, 3000, 5));
			Assert.True(Taps.Press("Button_OK"));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CharacterSelect" && UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>() == null, 3000, 5));
			CharacterSelectBar empty = Array.Find(Listed(1), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Empty);
			Taps.Press(empty.gameObject);
			CharacterCreateWindowManager making = Shown<CharacterCreateWindowManager>();
			// The female button, tapped once making answers (the preview dressed).
			Assert.True(EngineLoop.StepUntil(() =>
			{
				Taps.Press("FemaleButton");
				return making.m_CharaSetting.curGender == 1;
			}, 3000, 5));
			// The male button turns it back.
			Assert.True(EngineLoop.StepUntil(() =>
			{
				Taps.Press("MaleButton");
				return making.m_CharaSetting.curGender == 0;
			}, 3000, 5));
			MakeCharacter("Ren");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CharacterSelect", 3000, 5));
			CharacterSelectBar[] players = Array.FindAll(Listed(2), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Player);
			Assert.Equal(new[] { "Aki", "Ren" }, Array.ConvertAll(players, bar => bar.transform.Find("m_nameLabel").GetComponent<UILabel>().text));
			Assert.Equal(server.Account.Characters[1].no, players[1].PlayerNo);
			ChrListResponsePacket.LoginCharacterInfo ren = CharacterSelectWindow.m_ChrListResPacket.inCharaInfo[1];
			Assert.Equal(new[] { 0, 1 }, new[] { (int)ren.inGender, ren.inJobNo });
		});
	}

	// Character select's bars once it lists this many characters (the empty slots' bars after them).
	private static CharacterSelectBar[] Listed(int characters)
	{
		CharacterSelectBar[] bars = null;
		Assert.True(EngineLoop.StepUntil(() => Array.FindAll(bars = UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Player).Length == characters, 2000, 5));
		return bars;
	}

	// A channel change in the field, opened as the main menu's channel entry opens it (the
	// channel select in the game), in a field entered on channel 1: the server lists channels 1 (the
	// player's own), 2 (full) and 3; the player's own and the full channel tapped take no login,
	// channel 3 tapped and the login button enter the field again on channel 3.
	[Fact]
	public void ChannelSelectFromTheMenuEntersTheChannelTapped()
	{
		using (var session = new FieldSession())
		{
			Assert.Equal(1, NetManager.inst.channelNo);
			session.Server.Answer(PacketType.PACKET_TYPE_MOBFIELD_INFO, (output) =>
			{
				output.WriteShort(3);
				for (int no = 1; no <= 3; no++)
				{
					output.WriteInt(1);
					output.WriteInt(no);
					output.WriteInt(no == 2 ? 100 : 0);
				}
			});
			Assert.True(EngineLoop.StepUntil(() => Taps.Menu(MainMenuExec.UIManagerKind.CHANNEL), 2000, 5));
			ChannelSelectBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = UnityEngine.Object.FindObjectsOfType<ChannelSelectBar>()).Length == 3, 2000, 5));
			Shown<ChannelSelectWindow>();
			foreach (int refused in new[] { 1, 2 })
			{
				Taps.Press(Array.Find(bars, bar => bar.ChannelNo == refused).gameObject);
				Assert.False(Taps.Press("LoginButton"));
			}
			Taps.Press(Array.Find(bars, bar => bar.ChannelNo == 3).gameObject);
			FieldSession.Press("LoginButton");
			Assert.True(EngineLoop.StepUntil(() => session.Server.Account.Channel == 3 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 10000, 5));
			Assert.Equal(3, NetManager.inst.channelNo);
		}
	}

	// The start's taps: start afresh, the account, error 34's OK, the terms.
	internal static void SignIn()
	{
		Shown<InheritingMainWindow>();
		Assert.True(Taps.Press("FirstButton"));
		EnterTheAccount();
		Shown<OkWindowExec>();
		Assert.True(Taps.Press("ComfirmationButton"));
		Shown<UGUI.YesNoCancelDialog>();
		Assert.True(Taps.Press("_buttons0"));
	}

	// The sign-in window's taps: its account login button, the account and password typed, its OK.
	internal static void EnterTheAccount()
	{
		FieldSession.Press("AccountLoginButton");
		Assert.True(Taps.Type("m_nameInput", "13800000000"));
		Assert.True(Taps.Type("m_passInput", "secret-pass"));
		FieldSession.Press("m_OKButton");
	}

	// The start's taps (SignIn), then character making's (the first-visit notice, the make button,
	// the name, its confirmation), up to the field entry of the character made; the making scene
	// runs with no exception.
	private static void MakeTheFirstCharacterAndEnterTheField()
	{
		SignIn();
		OKWindow notice = Shown<OKWindow>();
		// While the notice waits, the making scene runs frame after frame with its preview dressed
		// (its field player the own avatar's) and logs no exception (which fails the start's run).
		EngineLoop.Step(30);
		Assert.True(Taps.Press("ComfirmationButton"));
		// The notice closes on its OK; the making's back key then asks whether to leave it (no stays).
		Assert.True(EngineLoop.StepUntil(() => notice == null, 2000, 5));
		InputState.Down.Add(KeyCode.Escape);
		Shown<YesNoWindow>();
		Assert.True(Taps.Press("Button_NG"));
		MakeCharacter("Aki");
		Assert.True(EngineLoop.StepUntil(() => NetManager.inst.isLogin, 10000, 5));
	}

	// Character making's make button, the name typed and its confirmation.
	private static void MakeCharacter(string named)
	{
		// The make button answers once the preview is dressed and the camera in place.
		Assert.True(EngineLoop.StepUntil(() =>
		{
			Taps.Press("CommonButtonDecide");
			return UnityEngine.Object.FindObjectOfType<NameInputWindow>() != null;
		}, 3000, 5));
		NameInputWindow name = Shown<NameInputWindow>();
		name.GetComponentInChildren<UIInput>(true).text = named;
		Assert.True(Taps.Press("OkButton"));
		Shown<YesNoWindow>();
		Assert.True(EngineLoop.StepUntil(() => Taps.Press("Button_OK"), 2000, 5));
	}
}
