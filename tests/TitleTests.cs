using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using Xunit;

// The title screen and the terms of service, through the project's own classes against the
// in-process stand-in server (the game server, and the web host serving 002_MyRoom/data: the
// settings and the terms' pages).
[Collection("Engine")]
public class TitleTests
{
	// Runs the body with the stand-in server, the server list and the web host pointed at it, the
	// settings downloaded from it, and the NetManager of the game system (its SceneManager makes
	// it) or, without one, of its own object; the game's state is put back after.
	private static void WithServer(bool withGameSystem, Action<GameServer.Server, NetManager> body)
	{
		string savedHost = GameConstants.WebAPIHttpHost;
		ServerInfo savedServer = ServerInfo.currentServerInfo;
		TorrelixSetting savedSetting = TorrelixSetting.Instance;
		using (var server = new GameServer.Server(0, 0, MasterDataTests.DataDir()))
		{
			// The server's resources are the stand-in's web files, as the settings point them.
			var info = new ServerInfo(true, 0, "local", "localhost", server.Port, "http://127.0.0.1:" + server.HttpPort + "/", string.Empty, null, null);
			info.serverMappingInfoList.Add(new ServerMappingInfo { connect_url = "localhost", connection_port = server.Port, is_title_server = true });
			ServerInfo.currentServerInfo = info;
			GameConstants.WebAPIHttpHost = "127.0.0.1:" + server.HttpPort + "/";
			AccountInfo.inst = new AccountInfo { unique_id = "player-1", token = "token-1" };
			try
			{
				if (withGameSystem)
				{
					byte[] constants = MasterDataTests.Entry("SystemDat.zip", "CConstData");
					Assert.True(GlobalResources.GLOBAL_RESOURCES.constData.create(constants, constants.Length));
					new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
					new GameObject("2DCamera").AddComponent<UIRoot>().transform.SetParent(new GameObject("UIRoot").transform, false);
					new GameObject("GameSystem").AddComponent<GameSystem>();
					// The start's asset bundle set-up (InitGameSystem), whose bundles the title loads
					// (its backdrop).
					StandInSession.Wait(CommonApi.InitAssetBundleManagerStart(null, info.ResourceServerUrl));
				}
				else
				{
					new GameObject("NetManager").AddComponent<NetManager>();
				}
				// The settings, as the start downloads them.
				bool downloaded = false;
				Assert.True(EngineLoop.RunCoroutine(CommonUtil.DownloadTorrelixSettingXml((success, httpError, xmlError) => downloaded = success, NetManager.inst), 3000, 5));
				Assert.True(downloaded);
				body(server, NetManager.inst);
			}
			finally
			{
				GameConstants.WebAPIHttpHost = savedHost;
				ServerInfo.currentServerInfo = savedServer;
				TorrelixSetting.Instance = savedSetting;
				EngineLoop.Reset();
				NetManager.inst = null;
				GameSystemBase.uiRoot = null;
				GlobalResources.GLOBAL_RESOURCES.constData.dispose();
			}
		}
	}

	// Job 2: the terms of service as the start's last step runs them (InitGameSystem's
	// DisplayTermsOfService) for an account that has not agreed yet: the sign-in tells so, the pages
	// are downloaded from the web host in the player's language, the player opens them from the
	// dialog, turns to the second page and closes them, then agrees; the agreement is sent to the
	// game server, which keeps it, and the session is closed.
	[Fact]
	public void TermsPagesAreDownloadedShownAndTheAgreementIsSent()
	{
		string pages = Path.Combine(MasterDataTests.DataDir(), "term", StringTable.languageType.ToString());
		WithServer(false, (server, net) =>
		{
			// The start's object, kept inactive so that its own start sequence does not run.
			var start = new GameObject("InitGameSystem");
			start.SetActive(false);
			var terms = (IEnumerator)typeof(InitGameSystem).GetMethod("DisplayTermsOfService", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(start.AddComponent<InitGameSystem>(), null);
			Coroutine task = EngineLoop.StartCoroutine(terms);
			YesNoCancelDialog select = null;
			Assert.True(EngineLoop.StepUntil(() => (select = UnityEngine.Object.FindObjectOfType<YesNoCancelDialog>()) != null, 3000, 5));
			Assert.Equal(string.Empty, net.termAgreeTime);
			select.Close(YesNoCancelDialog.Result.BUTTON1);

			TermViewWindow view = null;
			Assert.True(EngineLoop.StepUntil(() => (view = UnityEngine.Object.FindObjectOfType<TermViewWindow>()) != null, 100));
			Text text = view.transform.Find("m_Msg").GetComponent<Text>();
			Assert.Equal(File.ReadAllText(Path.Combine(pages, "1.txt")), text.text);
			view.transform.Find("m_NoButton").GetComponent<Button>().onClick.Invoke();
			Assert.Equal(File.ReadAllText(Path.Combine(pages, "2.txt")), text.text);
			view.OnBackKey();

			Assert.True(EngineLoop.StepUntil(() => (select = UnityEngine.Object.FindObjectOfType<YesNoCancelDialog>()) != null, 100));
			Assert.Equal(string.Empty, server.Account.TermsAgreedAt);
			select.Close(YesNoCancelDialog.Result.BUTTON0);
			Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(task), 3000, 5));
			Assert.NotEqual(string.Empty, server.Account.TermsAgreedAt);
			Assert.False(net.isAuthLogin);
		});
	}

	// Job 1: the title as its scene holds it (its object a blank prefab's, beside the game system):
	// it signs in to the game server; the player's tap on the start button checks for maintenance
	// with the settings downloaded anew, fades out, brings the account's characters from the game
	// server, closes the session and opens the character select scene.
	[Fact]
	public void TitleStartButtonListsTheCharactersAndOpensCharacterSelect()
	{
		WithServer(true, (server, net) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			var title = UnityEngine.Object.Instantiate(Resources.Load<TitleWindowExec>("Title"));
			Assert.True(EngineLoop.StepUntil(() => net.isAuthLogin, 3000, 5));
			var start = new GameObject("BTN#Start");
			start.transform.SetParent(title.transform, false);
			TorrelixSetting setting = TorrelixSetting.Instance;
			var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			CharacterSelectWindow.m_ChrListResPacket = null;
			title.OnChildClick(start);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene() != scene, 3000, 5));
			Assert.Equal("CharacterSelect", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.NotSame(setting, TorrelixSetting.Instance);
			Assert.Equal("Aki", CharacterSelectWindow.m_ChrListResPacket.inCharaInfo[0].inCharaName);
			Assert.False(net.isAuthLogin);
		});
	}

	// Job 4: character select, opened from the title's start button, deletes the character selected:
	// Ren's bar tapped, the delete button's question answered yes, the countdown run out and the name
	// typed back send the deletion, and the list fetched after the server's answer shows only Aki.
	[Fact]
	public void DeleteButtonDeletesTheSelectedCharacterOnceItsNameIsTypedBack()
	{
		StartTests.WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			GameServer.Account.Character ren = server.Account.Add(new GameServer.Account.Character { name = "Ren", jobNo = 1 });
			StartTests.SignIn();
			TitleWindowExec title = Shown<TitleWindowExec>();
			title.OnChildClick(title.transform.Find("BTN#Start").gameObject);
			CharacterSelectWindow select = Shown<CharacterSelectWindow>();
			CharacterSelectBar renBar = null;
			Assert.True(EngineLoop.StepUntil(() => (renBar = Array.Find(UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.PlayerNo == ren.no)) != null, 2000, 5));
			select.OnChildClick(renBar.gameObject);
			Press(select, "DeleteButton");
			YesNoWindow yes = Shown<YesNoWindow>();
			yes.OnChildClick(yes.transform.Find("Button_OK").gameObject);
			InputWindowExec name = Shown<InputWindowExec>();
			name.transform.Find("input").GetComponent<UIInput>().text = "Ren";
			name.OnChildClick(name.transform.Find("LeftButton").gameObject);
			CharacterSelectBar[] listed = null;
			Assert.True(EngineLoop.StepUntil(() => (listed = Array.FindAll(UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Player)).Length == 1, 2000, 5));
			Assert.Equal("Aki", listed[0].transform.Find("m_nameLabel").GetComponent<UILabel>().text);
			Assert.Equal(ren.no, Assert.Single(server.Account.Deleted).no);
		});
	}

	// The first window of the type once it is shown.
	private static T Shown<T>() where T : UnityEngine.Object
	{
		T shown = null;
		Assert.True(EngineLoop.StepUntil(() => (shown = UnityEngine.Object.FindObjectOfType<T>()) != null, 2000, 5));
		return shown;
	}

	// The player's tap on a button of the window: a button of its own (a blank child would be
	// given the bar the window asks it for).
	private static void Press(UiPanelControl window, string name)
	{
		var button = new GameObject(name);
		button.transform.SetParent(window.transform, false);
		window.OnChildClick(button);
	}
}
