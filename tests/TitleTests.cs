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
	// The terms of service as the start's last step runs them (InitGameSystem's
	// DisplayTermsOfService) for a new account, which has not agreed yet: the pages are downloaded
	// from the web host in the device's language, the player opens them from the dialog, turns to
	// the second page and closes them, then agrees; the agreement is sent to the game server, which
	// keeps it, and the start is done. Refused by the server, the agreement's notice reads the generic
	// error message and the start quits.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TermsPagesAreDownloadedShownAndTheAgreementIsSent(bool refused)
	{
		StartTests.WithStart((server, log) =>
		{
			FieldSession.Press("FirstButton");
			Shown<com.garnorex.auth.XYAuthUI>();
			StartTests.EnterTheAccount();
			StartTests.Shown<OkWindowExec>();
			FieldSession.Press("ComfirmationButton");
			YesNoCancelDialog choice = StartTests.Shown<YesNoCancelDialog>();
			Assert.Equal(string.Empty, NetManager.inst.termAgreeTime);
			// its three buttons read their words: agree, the terms, do not agree
			Text[] words = choice.GetComponentsInChildren<Text>(true);
			Assert.Equal(new[] { "Agree", "Terms of use", "Do not agree" }, Array.ConvertAll(new[] { 0, 1, 2 }, i => Array.Find(words, text => text.name == "_buttonTexts" + i)?.text));
			FieldSession.Press("_buttons1");

			TermViewWindow view = Shown<TermViewWindow>();
			string pages = Path.Combine(MasterDataTests.DataDir(), "term", StringTable.languageType.ToString());
			Text text = view.transform.Find("m_Msg").GetComponent<Text>();
			Assert.Equal(File.ReadAllText(Path.Combine(pages, "1.txt")), text.text);
			// the first page's button turns to the second, whose other button turns back
			Assert.Equal("Next Page", view.transform.Find("m_NoButtonLabel").GetComponent<Text>().text);
			FieldSession.Press("m_NoButton");
			Assert.Equal(File.ReadAllText(Path.Combine(pages, "2.txt")), text.text);
			Assert.Equal("Previous Page", view.transform.Find("m_YesButtonLabel").GetComponent<Text>().text);
			// the second page's button closes the pages
			FieldSession.Press("m_NoButton");

			Assert.True(EngineLoop.StepUntil(() => (choice = UnityEngine.Object.FindObjectOfType<YesNoCancelDialog>()) != null, 100));
			Assert.Equal(string.Empty, server.Account.TermsAgreedAt);
			if (refused)
			{
				server.Answer(PacketType.PACKET_TYPE_TOS_AGREE, (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL));
			}
			// the button that the word "Agree" stands on agrees
			Taps.Press(Array.Find(choice.GetComponentsInChildren<Text>(true), text => text.text == "Agree").transform.parent.gameObject);
			if (refused)
			{
				Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<UILabel>(), label => label.text == "An error occurred. Please try again later."), 3000, 5));
				FieldSession.Press("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => Application.isQuitting, 3000, 5));
				Application.CancelQuit();
				return;
			}
			Assert.True(EngineLoop.StepUntil(() => CommonApi.GetInitGameSystemTask().IsDoneInit, 3000, 5));
			Assert.NotEqual(string.Empty, server.Account.TermsAgreedAt);
		});
	}

	// The title, reached by the start for an account that holds a character: the player's tap
	// on the start button checks for maintenance with the settings downloaded anew, fades out, brings
	// the account's characters from the game server and opens the character select scene. Before it,
	// the first web page's button opens its page in the web view (closed by its back-to-game button),
	// the site button opens the game's site in the browser, the shop button the AC shop, whose back
	// returns to the title, the download's close button cancels the download once it is started, and
	// the cache delete button asks whether to delete the downloaded data, and its No keeps the title.
	[Fact]
	public void TitleStartButtonListsTheCharactersAndOpensCharacterSelect()
	{
		StartTests.WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			StartTests.SignIn();
			Shown<TitleWindowExec>();
			// the first web page's button opens the web view through the web shop's login, and its
			// back-to-game button closes it
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("BTN#WebPage1"), 2000, 5));
			WebViewShopWindow page = Shown<WebViewShopWindow>();
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return page.IsOpenWebView && log.ToString().Contains("POST /login"); }, 2000, 5));
			FieldSession.Press("WindowButton_BackToGame");
			Assert.True(EngineLoop.StepUntil(() => !page, 2000, 5));
			// the site button opens the game's site in the browser
			var opened = new System.Collections.Generic.List<string>();
			Application.LogCallback onLog = (text, stack, type) => { lock (opened) opened.Add(text); };
			Application.logMessageReceived += onLog;
			try
			{
				FieldSession.Press("BTN#ExternalSite");
				Assert.True(EngineLoop.StepUntil(() => { lock (opened) return opened.Contains("OpenURL: https://site.example/"); }, 200, 5));
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
			// the shop button opens the AC shop, whose back returns to the title
			FieldSession.Press("BTN#ShopMenu");
			Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst != null && AcShopManager.Inst._AcShopTopWindow != null && ConnectingDialogBase.Inst == null && !AcShopManager.Inst.IsClick, 3000, 5));
			FieldSession.Press("BackFlame");
			FieldSession.Press("ButtonYes");
			Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst == null && Taps.Shown("BTN#CacheDelete") != null, 2000, 5));
			// the download button asks first; once it is answered yes, the download window's close
			// button ("Cancel") cancels the download, which reports no success
			FieldSession.Press("BTN#ResourceDownload");
			ResourceDownload download = Shown<ResourceDownload>();
			var states = new System.Collections.Generic.List<ResourceDownload.State>();
			download.onStateChanged.AddListener(states.Add);
			Shown<YesNoWindow>();
			FieldSession.Press("Button_OK");
			ResourceDownloadWindow progress = Shown<ResourceDownloadWindow>();
			Assert.Equal("Cancel", Array.Find(progress.GetComponentsInChildren<UILabel>(), (label) => label.name == "_buttonLabel").text);
			Assert.True(Taps.Press("Button_CloseButton"));
			Assert.True(EngineLoop.StepUntil(() => !download && !progress, 100));
			Assert.Equal(ResourceDownload.State.Cancelled, states[states.Count - 1]);
			Assert.Null(UnityEngine.Object.FindObjectOfType<OKWindow>());
			EngineLoop.Step(2);
			// the cache delete button asks first; its No keeps the title
			FieldSession.Press("BTN#CacheDelete");
			YesNoExec ask = Shown<YesNoExec>();
			Assert.Contains("Delete the downloaded data?", System.Array.ConvertAll(ask.GetComponentsInChildren<UILabel>(), (label) => label.text));
			FieldSession.Press("Button_No");
			Assert.True(EngineLoop.StepUntil(() => !ask, 2000, 5));
			Assert.False(Application.isQuitting);
			// once started, the title shows the information page, closed by its back-to-game button;
			// then the menu button opens the menu lists, which the back key closes, asking nothing in
			// that press; the next press, with the lists closed, asks to quit the game, and its No keeps
			// the title
			WebViewShopWindow information = Shown<WebViewShopWindow>();
			FieldSession.Press("WindowButton_BackToGame");
			Assert.True(EngineLoop.StepUntil(() => !information, 2000, 5));
			EngineLoop.Step(2);
			Assert.True(Taps.Press("BTN#Menu"));
			EngineLoop.Step(2);
			InputState.Down.Add(KeyCode.Escape);
			EngineLoop.Step(10);
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
			InputState.Down.Add(KeyCode.Escape);
			YesNoExec quit = Shown<YesNoExec>();
			Assert.Contains("Quit the game?", System.Array.ConvertAll(quit.GetComponentsInChildren<UILabel>(), (label) => label.text));
			FieldSession.Press("Button_No");
			Assert.True(EngineLoop.StepUntil(() => !quit, 2000, 5));
			Assert.False(Application.isQuitting);
			TorrelixSetting setting = TorrelixSetting.Instance;
			CharacterSelectWindow.m_ChrListResPacket = null;
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("BTN#Start"), 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CharacterSelect", 3000, 5));
			Assert.NotSame(setting, TorrelixSetting.Instance);
			Assert.Equal("Aki", CharacterSelectWindow.m_ChrListResPacket.inCharaInfo[0].inCharaName);
		});
	}

	// Character select, opened from the title's start button, deletes the character selected:
	// Ren's bar tapped, the delete button's question answered yes, the countdown run out and the name
	// typed back send the deletion, and the list fetched after the server's answer shows only Aki; a
	// wrong name typed back, the countdown's cancel or the name input's cancel deletes nothing; its
	// title button, answered yes, goes back to the title.
	[Fact]
	public void DeleteButtonDeletesTheSelectedCharacterOnceItsNameIsTypedBack()
	{
		StartTests.WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			GameServer.Account.Character ren = server.Account.Add(new GameServer.Account.Character { name = "Ren", jobNo = 1 });
			StartTests.SignIn();
			Shown<TitleWindowExec>();
			FieldSession.Press("BTN#Start");
			Shown<CharacterSelectWindow>();
			CharacterSelectBar renBar = null;
			Assert.True(EngineLoop.StepUntil(() => (renBar = Array.Find(UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.PlayerNo == ren.no)) != null, 2000, 5));
			Taps.Press(renBar.gameObject);
			Assert.Equal("Delete", Array.Find(UnityEngine.Object.FindObjectOfType<CharacterSelectWindow>().GetComponentsInChildren<UILabel>(), (label) => label.name == "m_DeleteButtonLabel").text);
			void DeleteTypingBack(string typed, string button = "LeftButton")
			{
				Assert.True(EngineLoop.StepUntil(() => Taps.Press("DeleteButton"), 2000, 5));
				Shown<YesNoWindow>();
				FieldSession.Press("Button_OK");
				InputWindowExec name = Shown<InputWindowExec>();
				name.transform.Find("input").GetComponent<UIInput>().text = typed;
				FieldSession.Press(button);
			}
			// The countdown's cancel ("Cancel deletion") asks for no name and deletes nothing.
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("DeleteButton"), 2000, 5));
			FieldSession.Press("Button_OK");
			CharacterDeleteCountWindow count = Shown<CharacterDeleteCountWindow>();
			Assert.Equal("Cancel deletion", Array.Find(count.GetComponentsInChildren<UILabel>(), (label) => label.name == "m_CancelButtonLabel").text);
			Assert.True(Taps.Press("LeftPanel"));
			Assert.False(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<InputWindowExec>() != null, 20));
			// A wrong name typed back, or the right name and the name input's cancel, closes the
			// window and deletes nothing.
			DeleteTypingBack("Rem");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<InputWindowExec>() == null, 200));
			DeleteTypingBack("Ren", "RightButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<InputWindowExec>() == null, 200));
			Assert.Empty(server.Account.Deleted);
			DeleteTypingBack("Ren");
			CharacterSelectBar[] listed = null;
			Assert.True(EngineLoop.StepUntil(() => (listed = Array.FindAll(UnityEngine.Object.FindObjectsOfType<CharacterSelectBar>(), bar => bar.BarType == CharacterSelectWindow.ChrSelectBarType.Player)).Length == 1, 2000, 5));
			Assert.Equal("Aki", listed[0].transform.Find("m_nameLabel").GetComponent<UILabel>().text);
			Assert.Equal(ren.no, Assert.Single(server.Account.Deleted).no);
			// Its title button ("Title") asks, and the yes goes back to the title.
			Assert.Equal("Title", Array.Find(UnityEngine.Object.FindObjectOfType<CharacterSelectWindow>().GetComponentsInChildren<UILabel>(), (label) => label.name == "m_TitleButtonLabel").text);
			FieldSession.Press("TitleButton");
			Shown<YesNoWindow>();
			FieldSession.Press("Button_OK");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameStart" && UnityEngine.Object.FindObjectOfType<TitleWindowExec>() != null, 3000, 5));
		});
	}

	// The first window of the type once it is shown.
	private static T Shown<T>() where T : UnityEngine.Object
	{
		T shown = null;
		Assert.True(EngineLoop.StepUntil(() => (shown = UnityEngine.Object.FindObjectOfType<T>()) != null, 2000, 5));
		return shown;
	}
}
