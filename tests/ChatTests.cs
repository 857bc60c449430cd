using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Chat: what the server pushes reaches the chat log through NetManager's own dispatch.
/// </summary>
[Collection("Engine")]
public class ChatTests
{
	static void PushSay(FieldSession session, string name, string message, int characterNo)
	{
		session.Server.Push(PacketType.PACKET_TYPE_CHAT, (output) =>
		{
			output.WriteByte(0);
			output.WriteByte(0);
			output.WriteByte(7);
			output.WriteStdString(name, false);
			output.WriteStdString(message, false);
			output.WriteByte((byte)ChatType.SAY);
			output.WriteInt(characterNo);
		});
	}

	// A chat line pushed by the server is dispatched by NetManager's frame to Chat, which
	// files it in the game's chat log; a line from a character on the blacklist that the server
	// gives (the blacklist menu's list) is dropped.
	[Fact]
	public void PushedChatLineLandsInTheChatLogUnlessItsSenderIsBlacklisted()
	{
		using (var session = new MenuSession())
		{
			try
			{
				session.Server.Answer(PacketType.PACKET_TYPE_BLACKLIST_LOAD, (output) =>
				{
					output.WriteShort(1);
					output.WriteInt(9);
					output.WriteStdString("Mob", false);
					output.WriteShort(10);
					output.WriteByte(1);
				});
				session.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
				Assert.True(EngineLoop.StepUntil(() => System.Array.Exists(Object.FindObjectsOfType<BlackListBar>(), bar => bar.gameObject.activeSelf && bar.PlayerNo == 9), 2000, 5));
				PushSay(session.Field, "Mob", "spam", 9);
				PushSay(session.Field, "Aki", "hello", 8);
				Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.chatDatas.allLogDatas.Length > 0, 2000, 5));
				EngineLoop.Step(5);
				ChatElement line = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
				Assert.Equal("Aki", line.name);
				Assert.Equal("hello", line.message);
				Assert.Equal(8, line.character_id);
				Assert.Equal(ChatType.SAY, line.chat_type.type);
				// The HUD's say filter button (the list closed) takes the say lines out of the main menu's chat
				// log; a second tap puts them back.
				FieldSession.Press(Module.gxp<string>(422951569u));
				foreach (bool shown in new[] { false, true })
				{
					FieldSession.Press("_chatButtons1");
					GameObject chatLog = session.Open(MainMenuExec.UIManagerKind.CHAT_LOG);
					Assert.True(EngineLoop.StepUntil(() => System.Array.Exists(chatLog.GetComponentsInChildren<ChatLogBar>(true), bar => bar.Msg == "hello" && bar.gameObject.activeSelf == shown), 200, 5));
					FieldSession.Press("cancel_button");
					Assert.True(EngineLoop.StepUntil(() => chatLog == null, 200, 5));
				}
			}
			finally
			{
				BlackListManager.BlackList = new BlackListElement[0];
			}
		}
	}

	// A fixed line of the HUD's chat menu (its first cell, the shipped first default line),
	// pressed, is said: it goes to the server and is filed in the own chat log as its text.
	[Fact]
	public void FixedLinePressedIsSentAsItsText()
	{
		using (var session = new FieldSession())
		{
			System.IO.StringWriter log = FieldPlayTests.Play(session);
			FieldSession.Press("_fixedChatCells0");
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.chatDatas.allLogDatas.Length > 0, 200, 5));
			ChatElement line = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal("Hello!", line.message);
			Assert.True(EngineLoop.StepUntil(() => { lock (log) { return log.ToString().Contains("PACKET_TYPE_CHAT"); } }, 200, 5));
		}
	}

	// A line said through the HUD (the chat menu's say button, the line typed on the
	// device's keyboard) goes to the server and, as the server sends it to everyone but its
	// sender, is filed in the own chat log under the player's number; in the whisper type it is
	// whispered to the friend picked in the whisper window. The notices that the server
	// pushes show their values.
	[Fact]
	public void LineSaidThroughTheChatMenuIsSentAndFiledInTheChatLog()
	{
		using (var session = new FieldSession())
		{
			System.IO.StringWriter log = FieldPlayTests.Play(session);
			TouchScreenKeyboard before = TouchScreenKeyboard.shown;
			FieldSession.Press("_sayButton");
			Assert.True(EngineLoop.StepUntil(() => TouchScreenKeyboard.shown != before, 200, 5));
			TouchScreenKeyboard.shown.text = "hello all";
			TouchScreenKeyboard.shown.status = TouchScreenKeyboard.Status.Done;
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.chatDatas.allLogDatas.Length > 0, 200, 5));
			ChatElement line = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal("hello all", line.message);
			Assert.Equal(NetManager.inst.mainPlayer.playerNo, line.character_id);
			Assert.Equal(ChatType.SAY, line.chat_type.type);
			Assert.True(EngineLoop.StepUntil(() => { lock (log) { return log.ToString().Contains("PACKET_TYPE_CHAT"); } }, 200, 5));
			// The notices the server pushes show their values: the field entry's login bonus, a drop
			// (its line in the chat log names the item), the bag full and the daily login bonus (its
			// day and item, the shipped day 1's potion).
			System.Func<string[]> notices = () => Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(text => text.GetComponentInParent<UGUI.InformTextWindow>() != null).Select(text => text.text).ToArray();
			Assert.Contains("You received a login bonus.", notices());
			session.Server.Push(PacketType.PACKET_TYPE_MOBDROP_ITEM, (output) =>
			{
				output.WriteInt(6003);
				output.WriteByte(0);
			});
			session.Server.Push(PacketType.PACKET_TYPE_INVENTORYNOTIFYFULL, (output) => { });
			session.Server.Push(PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY, (output) => output.WriteInt(1));
			Assert.True(EngineLoop.StepUntil(() => notices().Length == 3, 200, 5), string.Join(" | ", notices()));
			Assert.Contains(GameSystem.inst.chatDatas.allLogDatas, (each) => each.message == "You got Potion." && each.chat_type.type == ChatType.SYSTEM);
			Assert.Equal("The item could not be obtained. Your bag is full.", notices()[1]);
			Assert.StartsWith("Day 1 login bonus: ", notices()[2]);
			Assert.Contains("Potion", notices()[2]);
			Assert.EndsWith(" received.", notices()[2]);

			// In the whisper type (the chat menu's whisper button) the say button opens the whisper
			// window on the friends that the server gives (with none, its bar saying so); its job
			// choice lists them by job; the message typed and a friend picked, its
			// send button whispers the message to that friend and closes it.
			FieldSession.Press("_remarkTypeButtons3");
			FieldSession.Press("_sayButton");
			NoneBar none = null;
			Assert.True(EngineLoop.StepUntil(() => (none = Object.FindObjectOfType<NoneBar>()) != null && none.gameObject.activeSelf, 200, 5));
			FieldSession.Press("CloseButton01");
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<WisperChatExec>() == null, 200, 5));
			session.Server.Answer(PacketType.PACKET_TYPE_FRIENDINFO, (output) =>
			{
				output.WriteByte(2);
				foreach (var (no, name, level, job) in new[] { (61, "Ann", 12, 2), (62, "Bob", 5, 1) })
				{
					output.WriteInt(no);
					output.WriteStdString(name, false);
					output.WriteShort((short)level);
					output.WriteByte((byte)job);
					output.WriteByte(0);
				}
				// Ann logged in, Bob not
				output.WriteBool(true);
				output.WriteBool(true);
				output.WriteBool(false);
			});
			string whispered = null;
			session.Server.Answer(PacketType.PACKET_TYPE_CHAT, (request) =>
			{
				request.ReadStdString(false);
				string message = request.ReadStdString(true);
				whispered = (ChatType)request.ReadByte() + " " + request.ReadInt() + " " + message;
				return null;
			});
			FieldSession.Press("_sayButton");
			WisperChatExec whisper = null;
			Assert.True(EngineLoop.StepUntil(() => (whisper = Object.FindObjectOfType<WisperChatExec>()) != null && whisper.GetComponentsInChildren<WisperFriendBar>().Length == 2, 200, 5));
			CharacterTests.Pick(Assert.Single(CharacterTests.Part(whisper, "m_SortPullDownButton").GetComponents<PullDownListButton>()), "Job");
			EngineLoop.Step(2);
			System.Func<WisperFriendBar, string> name = (bar) => System.Array.Find(bar.GetComponentsInChildren<UILabel>(true), (label) => label.name == "m_NameLabel").text;
			Assert.Equal(new[] { "Bob", "Ann" }, System.Array.ConvertAll(whisper.GetComponentsInChildren<WisperFriendBar>(), (bar) => name(bar)));
			WisperFriendBar ann = System.Array.Find(whisper.GetComponentsInChildren<WisperFriendBar>(), (bar) => name(bar) == "Ann");
			System.Array.Find(whisper.GetComponentsInChildren<InputCheck>(true), (input) => input.name == "m_Input").text = "see you";
			Taps.Press(ann.gameObject);
			Assert.Equal("Send", System.Array.Find(whisper.GetComponentsInChildren<UILabel>(true), (label) => label.name == "SpeechLabel").text);
			FieldSession.Press("SpeechButton01");
			Assert.True(EngineLoop.StepUntil(() => whispered != null && whisper == null, 200, 5));
			Assert.Equal("WHIS 61 see you", whispered);
		}
	}

	// The log keeps the latest 100 chat lines and, apart from them, the system lines; hiding a
	// kind takes it out of the shown lines only (system lines start hidden).
	[Fact]
	public void ChatLogKeepsEachKindsLatestLinesAndItsFilterHidesAKind()
	{
		var log = new ChatDatas();
		log.AddTextMessage("", "notice", ChatType.SYSTEM, 0);
		for (int i = 0; i < ChatDatas.ChatLogMax + 1; i++)
		{
			log.AddTextMessage("Aki", "line " + i, i % 2 == 0 ? ChatType.SAY : ChatType.SHOUT, 8);
		}
		ChatElement[] all = log.allLogDatas;
		Assert.Equal(ChatDatas.ChatLogMax + 1, all.Length);
		Assert.Equal("notice", all[0].message);
		Assert.Equal("line 1", all[1].message);

		log.RemoveDispMask(ChatType.SHOUT);
		Assert.All(log.displayDatas, line => Assert.NotEqual(ChatType.SHOUT, line.chat_type.type));
		Assert.Equal(50, log.displayDatas.Length);
		log.DispChange(ChatType.SHOUT, true);
		Assert.Equal(ChatDatas.ChatLogMax, log.displayDatas.Length);
	}
}
