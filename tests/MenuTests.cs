using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus' own joins: the main menu's entries and the windows they open and the party window's
/// recruitments, through the GameSystem the first scene holds.
/// </summary>
[Collection("Engine")]
public class MenuTests
{
	/// <summary>
	/// Main menu: the status entry opens the status window, which shows the player's
	/// level and job exp as the server gives them, and keeps it as the open window; another entry
	/// opens nothing while it is open.
	/// </summary>
	[Fact]
	public void MenuEntryOpensItsWindowAndNoOtherOverIt()
	{
		using (var session = new MenuSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 0, 30));
			GameObject status = session.Open(MainMenuExec.UIManagerKind.STATUS);
			StatusMainWindow main = null;
			Assert.True(EngineLoop.StepUntil(() => (main = UnityEngine.Object.FindObjectOfType<StatusMainWindow>()) != null && Shown(main, "m_JobLvExpLabel") == "30", 2000, 5));
			Assert.Equal("1", Shown(main, "m_BaseLvLabel"));
			// the HUD hidden once the window has its bag and pets from the server
			Assert.True(EngineLoop.StepUntil(() => !UIManager.MainUIVisible, 2000, 5));

			Assert.Same(status, session.Open(MainMenuExec.UIManagerKind.SKILL));
			Assert.Null(UnityEngine.Object.FindObjectOfType<SkillWindowManager>());
		}
	}

	/// <summary>
	/// Main menu: the entries no other test opens from the menu each open their window (on
	/// the server's content: the avatar worn, the quest taken, the shop box's item, the buff on, the
	/// pet collected, the channel's own number, the information page's login), which its own close
	/// button closes (the status, mail, party, channel, help book, skill, emotion, item bag and
	/// achievement windows' too); the menu opens the next after it. A knight's skill menu shows the
	/// former job's skills by its job button; with no guild, the guild entry says so. The shop box
	/// lists each sword of a mail on a bar of its own (swords do not stack); its potions' bar, tapped
	/// and received, is asked for and shown received by its name and count. The HUD's
	/// return home icon asks to go to the home field; the return's count-down stops at its cancel and
	/// at the back key, and run out it reaches the home field. The logout's yes tells the server and
	/// closes the game.
	/// </summary>
	[Fact]
	public void MainMenusLeftOpenAndCloseByTheirButtons()
	{
		var log = new System.IO.StringWriter();
		// Each mail box as the server gives it from the login on (the login asks for the unread):
		// the system box (the shop box) holding a mail of two potions and one of two swords until the
		// potions are received, the others empty.
		string gained = null;
		using (var session = new MenuSession((server) =>
		{
			server.LogTo = log;
			// The home point the character set: the Trial Tower's first floor, which has no entrance 0.
			server.Account.HomeFieldNo = 77;
			server.Answer(PacketType.PACKET_TYPE_MAIL_LOAD, (BinaryInputStream request) =>
			{
				byte box = request.ReadByte();
				return (output) =>
				{
					output.WriteByte(box);
					output.WriteShort(box == (int)MailGroup.SYSTEM && gained == null ? 2 : 0);
					if (box != (int)MailGroup.SYSTEM || gained != null) return;
					var mails = new[] { (900L, 6003, "Potions"), (901L, 1001, "Swords") };
					foreach (var mail in mails)
					{
						output.WriteLongLong(mail.Item1);
						output.WriteInt(0);
						output.WriteStdString("GM", false);
						output.WriteStdString("Your purchase", true);
						output.WriteBool(false);
						output.WriteBool(true);
						output.WriteInt(mail.Item2);
						output.WriteShort(2);
					}
					// (then each one's title, unread)
					foreach (var mail in mails)
					{
						output.WriteStdString(mail.Item3, false);
						output.WriteBool(false);
					}
				};
			});
		}))
		{
			// The festival sword (the bag's 201) worn as the avatar's weapon; quest 3 taken; a
			// potion's buff on.
			var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 201, itemNo = 7101, itemCount = 1 } };
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			ItemTests.AnswerItemDetails(session.Server, 201);
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (output) =>
			{
				foreach (long uid in new[] { 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 201L }) output.WriteLongLong(uid);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteShort(1);
				output.WriteInt(3);
				foreach (int zero in new[] { 0, 0, 0 }) output.WriteInt(zero);
				output.WriteLongLong(0L);
				output.WriteBool(false);
				foreach (int zero in new[] { 0, 0, 0 }) output.WriteInt(zero);
				output.WriteBool(false);
				output.WriteBool(false);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIP_BUFF_LIST, (output) =>
			{
				output.WriteByte(1);
				foreach (int value in new[] { 1, 600, 0, 6003, 0, 0, 0 }) output.WriteInt(value);
				output.WriteLongLong(0L);
			});
			// The pets' collection: the puppy collected, the hound not.
			session.Server.Answer(PacketType.PACKET_TYPE_PET_COLLECTION_LISTING, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1);
			});
			// A mail's item received: its box, mail and count.
			session.Server.Answer(PacketType.PACKET_TYPE_MAIL_GAIN_ITEM, (BinaryInputStream request) =>
			{
				gained = request.ReadByte() + " " + request.ReadLongLong() + " " + request.ReadShort();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			Func<string, string, bool> shown = (name, text) => Array.Exists(UnityEngine.Object.FindObjectsOfType<UILabel>(), (label) => label.name == name && label.text == text);
			foreach (var menu in new (MainMenuExec.UIManagerKind, Func<bool>, string)[] {
				(MainMenuExec.UIManagerKind.AVATAR, () => shown("m_PartsNameLabel", "Festival Sword") && UnityEngine.Object.FindObjectOfType<EquipSetWindow>().AllowClick, "close_button"),
				(MainMenuExec.UIManagerKind.QUEST, () => Array.Exists(UnityEngine.Object.FindObjectsOfType<QuestBar>(), (bar) => bar.ListMenuItem.Children?.Exists((item) => item.QuestElement.quest_id == 3) == true), "bt_close_1"),
				(MainMenuExec.UIManagerKind.SHOP_MAIL_BOX, () => shown("m_ItemNameLabel", "Potion") && shown("m_ItemNumLabel", "2"), "ReceiveAllButton"),
				(MainMenuExec.UIManagerKind.STATUS_EFFECT, () => shown("m_EffectLabel", "Potion"), "CloseButton"),
				(MainMenuExec.UIManagerKind.PET_COLLECTS, () => shown("m_NameLabel", "Puppy") && !shown("m_NameLabel", "Hound") && UnityEngine.Object.FindObjectsOfType<PetCollectionBar>().Length == 2, "CloseButton"),
				(MainMenuExec.UIManagerKind.STATUS, () => UnityEngine.Object.FindObjectOfType<StatusMainWindow>() != null, Module.gxn<string>(2610862332u)),
				(MainMenuExec.UIManagerKind.MAIL, () => UnityEngine.Object.FindObjectOfType<MailMenuWindow>() != null, "Button_close"),
				(MainMenuExec.UIManagerKind.PARTY, () => UnityEngine.Object.FindObjectOfType<PartyMenuWindow>() != null, "Close_Button"),
				(MainMenuExec.UIManagerKind.CHANNEL, () => Array.Exists(UnityEngine.Object.FindObjectsOfType<UILabel>(), (label) => label.name == "m_TitleLabelCom" && label.text.Contains("(Ch." + NetManager.inst.channelNo + ")")), "CancelButton"),
				(MainMenuExec.UIManagerKind.HELP_BOOK, () => UnityEngine.Object.FindObjectOfType<HelpBookExec>() != null, "Exit"),
				(MainMenuExec.UIManagerKind.SKILL, () => UnityEngine.Object.FindObjectOfType<SkillMenuWindow>() != null, "CloseButton"),
				(MainMenuExec.UIManagerKind.EMOTION, () => UnityEngine.Object.FindObjectOfType<EmotionMenuExec>() != null, Module.gxl<string>(823479523u)),
				(MainMenuExec.UIManagerKind.ITEM_BAG, () => UnityEngine.Object.FindObjectOfType<ItemBagWindow>() != null, "CloseButton"),
				(MainMenuExec.UIManagerKind.ACHIEVE, () => UnityEngine.Object.FindObjectOfType<AchievementCategoryMenu>() != null, "Close") })
			{
				Assert.True(session.Open(menu.Item1) != null);
				Assert.True(EngineLoop.StepUntil(() => menu.Item2() && ConnectingDialogBase.Inst == null, 2000, 5), menu.Item1 + " did not show the server's content");
				if (menu.Item1 == MainMenuExec.UIManagerKind.SHOP_MAIL_BOX)
				{
					// (each of the mail's two swords, which do not stack, on a bar of its own)
					Assert.Equal(2, Array.FindAll(UnityEngine.Object.FindObjectsOfType<ShopBoxItemBar>(), (bar) => bar.gameObject.activeInHierarchy && bar.ItemNameLabel.text == "Bronze Sword").Length);
					Taps.Press(UnityEngine.Object.FindObjectOfType<ShopBoxItemBar>().gameObject);
					FieldSession.Press("ReceiptButton");
					Assert.True(EngineLoop.StepUntil(() => shown("m_MessageLbel", "Received Potion×2."), 2000, 5));
					Assert.Equal((int)MailGroup.SYSTEM + " 900 2", gained);
					FieldSession.Press("ComfirmationButton");
					Assert.True(EngineLoop.StepUntil(() => !shown("m_ItemNameLabel", "Potion") && ConnectingDialogBase.Inst == null, 2000, 5));
				}
				FieldSession.Press(menu.Item3);
				Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager == null, 2000, 5), menu.Item1 + " did not close");
				Assert.True(UIManager.MainUIVisible, menu.Item1 + " left the HUD hidden");
			}
			// A knight's skill menu, by its job button, shows the former job's (the fighter's) skills.
			session.AnswerStatus(11);
			session.Open(MainMenuExec.UIManagerKind.SKILL);
			Assert.True(EngineLoop.StepUntil(() => shown("m_JobButtonLabel", "KNT") && ConnectingDialogBase.Inst == null, 2000, 5));
			FieldSession.Press("NextButton");
			Assert.True(EngineLoop.StepUntil(() => shown("m_JobButtonLabel", "FTR"), 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager == null, 2000, 5));
			// With no guild (the server's guild has no master) the guild entry says the guild is gone.
			session.Open(MainMenuExec.UIManagerKind.GUILD);
			OkWindowExec gone = null;
			Assert.True(EngineLoop.StepUntil(() => (gone = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));
			Assert.Equal("Your guild was dissolved.", gone.transform.Find("m_MessageLbel").GetComponent<UILabel>().text);
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => UIManager.MainUIVisible, 2000, 5));
			// The information page opens no window of the menu's: the web view's login to the page.
			Assert.True(session.Open(MainMenuExec.UIManagerKind.INFORMATION) == null);
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("POST /login"); }, 2000, 5), log.ToString());
			FieldSession.Press("WindowButton_BackToGame");
			Assert.True(EngineLoop.StepUntil(() => UIManager.MainUIVisible, 2000, 5));
			// The back key on the bare field asks to log out; its No gives the HUD back.
			InputState.Down.Add(KeyCode.Escape);
			YesNoExec question = null;
			Assert.True(EngineLoop.StepUntil(() => (question = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null, 2000, 5));
			Assert.Contains(question.GetComponentsInChildren<UILabel>(), (label) => label.text == "Log out?" + Environment.NewLine + "You will return to the title screen.");
			FieldSession.Press("Button_No");
			Assert.True(EngineLoop.StepUntil(() => question == null && UIManager.MainUIVisible, 2000, 5));
			// The return home icon, shown once the options' return icon choice is turned over and back
			// (each kept by OK), asks to return to the home field, by its Return and Not Yet buttons;
			// the return's count-down stops at its cancel button and at the back key, the player
			// staying on the meadow, and run out it takes the player to the home field.
			foreach (int turn in new[] { 0, 1 })
			{
				session.Open(MainMenuExec.UIManagerKind.CONFIG);
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_Control");
				FieldSession.Press("IconWindowDispSettingButton");
				FieldSession.Press("DispReturnIconButton");
				FieldSession.Press("CancelButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OptionIconWindowDispSettingWindow>() == null, 2000, 5));
				CharacterTests.Tap<OptionSelectWindow>("UI_H_OptionButton_OK");
				Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager == null && UIManager.MainUIVisible, 2000, 5));
			}
			foreach (string stop in new[] { "DecisionButton", "back key", null })
			{
				BattleTests.PressIcon(MenuIconDatas.IconKind.HomeReturn);
				YesNoExec home = null;
				Assert.True(EngineLoop.StepUntil(() => (home = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null, 2000, 5));
				Assert.Contains(home.GetComponentsInChildren<UILabel>(), (label) => label.text == "Move to Trial Tower 1F?");
				Assert.Contains(home.GetComponentsInChildren<UILabel>(), (label) => label.text == "Not Yet");
				CharacterTests.TapWords<YesNoExec>("Return");
				CountDownUI countDown = null;
				Assert.True(EngineLoop.StepUntil(() => (countDown = UnityEngine.Object.FindObjectOfType<CountDownUI>()) != null, 2000, 5));
				if (stop == null)
				{
					Assert.True(EngineLoop.StepUntil(() => NetManager.inst.channelFieldNo == 77 && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible, 4000, 5), "the return did not reach the home field");
					break;
				}
				if (stop == "DecisionButton") CharacterTests.Tap<CountDownUI>(stop);
				else InputState.Down.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => countDown == null && UIManager.MainUIVisible, 200, 5), "the count-down's " + stop + " did not stop it");
				Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
				Assert.Equal(1, session.Server.Account.FieldNo);
			}
			Assert.True(session.Open(MainMenuExec.UIManagerKind.PROFILE) != null);
			// The logout's yes tells the server and returns to the title: the game closes.
			bool loggedOut = false;
			session.Server.Answer(PacketType.PACKET_TYPE_LOGOUT, (BinaryInputStream request) =>
			{
				loggedOut = true;
				return (output) => { };
			});
			try
			{
				session.Open(MainMenuExec.UIManagerKind.LOG_OUT);
				FieldSession.Press("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => loggedOut && !NetManager.inst.isLogin && UnityEngine.Application.isQuitting, 3000, 5));
			}
			finally
			{
				UnityEngine.Application.CancelQuit();
			}
		}
	}

	// The text of the window's label of that name.
	static string Shown(Component window, string name)
	{
		UILabel label = Array.Find(window.GetComponentsInChildren<UILabel>(true), (each) => each.name == name);
		return label != null ? label.text : null;
	}

	/// <summary>
	/// Party: with no party the menu's party entry opens the party menu, which searches by
	/// itself and lists every channel's recruitments from the server, the player's own channel
	/// first; joining Pawn's (levels 10 to 40) at level 1 is refused with the reason, and the join
	/// check's back returns to the menu, whose making panel posts a recruitment of the player's own
	/// (with no comment typed, the comment its field starts with).
	/// </summary>
	[Fact]
	public void PartyEntryListsTheRecruitmentsOfEveryChannelOwnChannelFirst()
	{
		using (var session = new MenuSession())
		{
			int own = NetManager.inst.channelNo;
			session.Server.Answer(PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, Recruitments(own));

			session.Open(MainMenuExec.UIManagerKind.PARTY);
			// The menu's own search, answered once its connect dialog is gone.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PartyMenuWindow>() != null && !NetManager.inst.FindPacketTask(typeof(PartyListAcceptAllChannelResponse)) && PartyManager.inst.acceptInfoS.Length == 2, 2000, 5));
			Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyMenuWindow>());
			Assert.Equal("Pawn", PartyManager.inst.acceptInfoS[0].leader_name);
			Assert.Equal(own, PartyManager.inst.acceptInfoS[0].channel_no);
			Assert.Equal("Rook", PartyManager.inst.acceptInfoS[1].leader_name);

			PartyRecruitingBar pawn = null;
			Assert.True(EngineLoop.StepUntil(() => (pawn = Array.Find(UnityEngine.Object.FindObjectsOfType<PartyRecruitingBar>(), (bar) => bar.AcceptInfo.leader_name == "Pawn")) != null, 2000, 5));
			// the members of Pawn's party: Pawn (52), level 20
			session.Server.Answer(PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(1);
				output.WriteInt(52);
				output.WriteStdString("Pawn", false);
				output.WriteLongLong(0);
				output.WriteInt(1);
				output.WriteInt(20);
			});
			Taps.Press(pawn.gameObject);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PartyJoinCheckWithMemberWindow>() != null && ConnectingDialogBase.Inst == null, 2000, 5));
			FieldSession.Press("FateLabel");
			OkWindowExec refused = null;
			Assert.True(EngineLoop.StepUntil(() => (refused = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));
			Assert.Equal("Your level is outside the party's level range.", refused.transform.Find("m_MessageLbel").GetComponent<UILabel>().text);

			// The refusal's OK shows the join check again, whose back returns to the menu.
			FieldSession.Press("ComfirmationButton");
			FieldSession.Press("OtherLabel");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PartyJoinCheckWithMemberWindow>() == null && ConnectingDialogBase.Inst == null, 2000, 5));
			// A party made: the making panel's recruitment (four more members, its count's down arrow
			// tapped once from the most, five; any level), posted by the recruitment check's OK.
			(bool, int, int) posted = default;
			string comment = null;
			session.Server.Answer(PacketType.PACKET_TYPE_PARTY_CHANGE_ACCEPT_ALL_CHANNEL, (BinaryInputStream request) =>
			{
				posted = (request.ReadBool(), request.ReadByte(), request.ReadByte());
				request.ReadByte();
				comment = request.ReadStdString(false);
				return null;
			});
			// (the search button back to the list, on which the recruit button is not shown)
			FieldSession.Press("Partycreate_Button");
			FieldSession.Press("PartySearch_Button");
			Assert.True(EngineLoop.StepUntil(() => Taps.Shown("Recruitment_Button") == null && pawn.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 2000, 5));
			FieldSession.Press("Partycreate_Button");
			CharacterTests.Tap<PartyMenuWindow>("m_CountInput/DownArrow");
			FieldSession.Press("Recruitment_Button");
			FieldSession.Press("FateLabel");
			OkWindowExec made = null;
			Assert.True(EngineLoop.StepUntil(() => (made = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));
			Assert.Equal("The recruitment was posted.", made.transform.Find("m_MessageLbel").GetComponent<UILabel>().text);
			Assert.Equal((true, 4, 1), posted);
			// with no comment typed, the comment the field starts with
			Assert.Equal("Anyone is welcome!", comment);
			Assert.True(PartyManager.inst.recruitFlag);
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager == null && UIManager.MainUIVisible, 2000, 5));
		}
	}

	/// <summary>
	/// Party: once the server has given the black list (the black list entry loads it),
	/// the party menu leaves out the recruitment that a black-listed player leads.
	/// </summary>
	[Fact]
	public void PartyListingLeavesOutABlackListedLeader()
	{
		try
		{
			using (var session = new MenuSession())
			{
				session.Server.Answer(PacketType.PACKET_TYPE_BLACKLIST_LOAD, (output) =>
				{
					output.WriteShort(1);
					output.WriteInt(52);
					output.WriteStdString("Pawn", false);
					output.WriteShort(30);
					output.WriteByte(2);
				});
				session.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
				Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<BlackListBar>(), (bar) => bar.gameObject.activeSelf && bar.PlayerNo == 52), 2000, 5));
				FieldSession.Press(Module.gxp<string>(422951569u));
				Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager == null, 200, 5));

				session.Server.Answer(PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, Recruitments(NetManager.inst.channelNo));
				session.Open(MainMenuExec.UIManagerKind.PARTY);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PartyMenuWindow>() != null && !NetManager.inst.FindPacketTask(typeof(PartyListAcceptAllChannelResponse)) && PartyManager.inst.acceptInfoS.Length > 0, 2000, 5));
				Assert.Equal("Rook", Assert.Single(PartyManager.inst.acceptInfoS).leader_name);
			}
		}
		finally
		{
			// The list the server gave is kept for the process (the next login does not load it again).
			BlackListManager.BlackList = new BlackListElement[0];
		}
	}

	// The server's recruitments of every channel: Rook's (51) on the next channel, Pawn's (52) on
	// the player's own.
	static Action<BinaryOutputStream> Recruitments(int own)
	{
		return (output) =>
		{
			output.WriteByte(2);
			foreach (int seat in new[] { 5, 6 })
			{
				output.WriteByte(seat);
				output.WriteByte(4);
				output.WriteByte(10);
				output.WriteByte(40);
				output.WriteStdString("hunt", false);
				output.WriteStdString(string.Empty, false);
			}
			output.WriteBool(true);
			output.WriteInt(51);
			output.WriteStdString("Rook", false);
			output.WriteInt(52);
			output.WriteStdString("Pawn", false);
			output.WriteByte(0);
			output.WriteByte(0);
			output.WriteInt(own + 1);
			output.WriteInt(own);
		};
	}
}
