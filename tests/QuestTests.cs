using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests: the quest shop NPC's quest menu as the server's lists fill it, and the quest manager's
/// caches, through NetManager and the stand-in game server.
/// </summary>
[Collection("Engine")]
public class QuestTests
{
	// The field's quest board (a quest shop NPC of shop 5), walked to and touched, opens
	// its quest menu, which lists the shipped quests of that NPC's shop that the player may take:
	// the herbs and the slime hunt, not the mine's quest, whose trigger quest (the slime hunt) is not
	// cleared; its taken quests button lists none yet, its map quest button the server's map quest
	// room, and its not-taken quests button lists the two again. The herbs' accept, which the server
	// refuses, is told of and leaves the herbs not taken. The slime hunt chosen, its detail's accept button and the confirmation's OK take it:
	// the server hears the accept, and the quest manager holds the quest as taken; the player's own
	// board (the menu's quest entry) lists it under its taken quests button, and its AC shop quest
	// button opens the AC shop, whose back gives the board back on screen. Once the server holds it as cleared, the next field entry's full
	// refresh replaces the manager's lists with the server's: the quest is cleared, no longer taken.
	// The mine's quest, then open, is opened with a Quest Key held and finished by its finish dialog,
	// after that dialog left by its Cancel and by the back key gave the board back.
	[Fact]
	public void QuestBoardListsTheQuestsItsPlayerMayTakeAndOneIsTaken()
	{
		using (var session = new FieldSession())
		{
			FieldPlayTests.Play(session);
			// the server's one map quest room (a special defeat room of the herbs, whose trigger the player meets)
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) =>
			{
				output.WriteLongLong(0);
				output.WriteShort(1);
				output.WriteLongLong(42);
				output.WriteShort(0);
				foreach (int value in new[] { 0, 300, 1, 30, 2, 7 })
				{
					output.WriteInt(value);
				}
				output.WriteStdString(string.Empty, false);
				output.WriteBool(false);
				foreach (int value in new[] { 1, 2, 30, 2, 1 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(false);
				output.WriteByte((int)PvRuleElement.TeamType.FREE);
				output.WriteBool(false);
				output.WriteStdString("Herb field", false);
				output.WriteInt(0);
			});
			// The menu opens on the quests not yet taken, one genre bar holding them.
			QuestBar genre = OpenTheBoard();
			Assert.Equal(QuestUtilInfo.OrderCategory.NO_ORDER, genre.OrderCategory);
			Assert.Equal(new[] { 2, 3 }, genre.ListMenuItem.Children.ConvertAll(item => item.QuestElement.quest_id).OrderBy(id => id).ToArray());
			Assert.True(SceneManager.invalidGamePlay);
			// its taken quests button lists none yet; its not-taken button lists the two again
			QuestOrderCategoryMenu board = Object.FindObjectOfType<QuestOrderCategoryMenu>();
			Assert.Equal(new[] { "Close", "Quests", "Taken Quests" }, new[] { "m_closeBtnLabel", "m_npcNoOrderLabel", "m_npcInOrderLabel" }.Select((name) => Shown(board, name)).ToArray());
			FieldSession.Press("M_OrderButtonBase_caa_confirmation");
			Assert.True(EngineLoop.StepUntil(() => !genre && Object.FindObjectsOfType<QuestBar>().Length > 0, 200, 5));
			QuestBar taken = Assert.Single(Object.FindObjectsOfType<QuestBar>());
			Assert.Equal(QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER, taken.OrderCategory);
			Assert.Null(taken.ListMenuItem.Children);
			// its map quest button (label Map Quests) lists the map quest's room
			Assert.Equal("Map Quests", Shown(board, "m_npcMapQuestLabel"));
			FieldSession.Press("M_OrderButtonBase_caa_mapquest");
			Assert.True(EngineLoop.StepUntil(() => !taken && System.Array.Exists(Object.FindObjectsOfType<QuestBar>(), (bar) => bar.OrderCategory == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN), 200, 5));
			FieldSession.Press("M_OrderButtonBase_caa_close");
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectsOfType<QuestBar>().Length > 0 && Object.FindObjectsOfType<QuestBar>()[0].OrderCategory == QuestUtilInfo.OrderCategory.NO_ORDER, 200, 5));
			genre = Assert.Single(Object.FindObjectsOfType<QuestBar>());
			Assert.Equal(QuestUtilInfo.OrderCategory.NO_ORDER, genre.OrderCategory);
			Assert.Equal(new[] { 2, 3 }, genre.ListMenuItem.Children.ConvertAll(item => item.QuestElement.quest_id).OrderBy(id => id).ToArray());

			// The herbs' accept refused (the server holds too many quests): the confirmation's OK tells so,
			// with no connecting notice left over it; the board, back, is closed and opened anew.
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				return command == GameCommandConsts.QUEST_ACCEPT
					? (output) => { output.WriteStdString(command, false); output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_MAXNUM_ACCEPT_QUEST).ToString(), true); }
					: StandIn(session, command, request.ReadStdString(true));
			});
			Taps.Press(genre.gameObject);
			QuestBar herbs = null;
			Assert.True(EngineLoop.StepUntil(() => (herbs = System.Array.Find(Object.FindObjectsOfType<QuestBar>(), bar => bar.ListMenuItem.QuestElement?.quest_id == 2)) != null, 200, 5));
			Taps.Press(herbs.gameObject);
			FieldSession.Press("hidden3289292817");
			CharacterTests.Tap<QuestConfirmMenu>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<OkWindowExec>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton", (notice) => Assert.Contains("You cannot accept any more quests.", System.Array.ConvertAll(notice.GetComponentsInChildren<UILabel>(), (label) => label.text)));
			Assert.True(EngineLoop.StepUntil(() => System.Array.Exists(Object.FindObjectsOfType<QuestBar>(), bar => bar.ListMenuItem.QuestElement?.quest_id == 2), 2000, 5));
			Assert.False(GameSystem.inst.questManager.ContainsAcceptedQuest(2));
			FieldSession.Press("bt_close_1");
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 200, 5));
			genre = OpenTheBoard();
			Take(session, genre, 3);
			// the board closed, the player's own board (the menu's quest entry) lists it under its taken
			// quests button, after its cleared quests button
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("hidden220890470") && Object.FindObjectOfType<QuestOrderCategoryMenu>() != null, 200, 5));
			EngineLoop.Step(10);
			FieldSession.Press("bt_close_1");
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay && Taps.Menu(MainMenuExec.UIManagerKind.QUEST), 200, 5));
			Assert.True(EngineLoop.StepUntil(() => (board = Object.FindObjectOfType<QuestOrderCategoryMenu>()) != null && Object.FindObjectsOfType<QuestBar>().Length > 0, 2000, 5));
			Assert.Equal("Cleared Quests", Shown(board, "m_pcClearOrderLabel"));
			FieldSession.Press("M_OrderButtonBase_caa_clear");
			Assert.True(EngineLoop.StepUntil(() => System.Array.TrueForAll(Object.FindObjectsOfType<QuestBar>(), (bar) => bar.OrderCategory == QuestUtilInfo.OrderCategory.CLEAR_ORDER), 200, 5));
			Assert.Equal("Taken Quests", Shown(board, "m_pcInOrderLabel"));
			FieldSession.Press("label");
			QuestBar mine = null;
			Assert.True(EngineLoop.StepUntil(() => (mine = System.Array.Find(Object.FindObjectsOfType<QuestBar>(), (bar) => bar.OrderCategory == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)) != null, 200, 5));
			Assert.Equal(new[] { 3 }, mine.ListMenuItem.Children.ConvertAll(item => item.QuestElement.quest_id).ToArray());
			// its AC shop quest button opens the AC shop, whose back gives the board back on screen,
			// listing again; its close ends it
			Vector3 onScreen = board.transform.localPosition;
			FieldSession.Press("bt_acshop_quest");
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<AcShopManager>() != null, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst._AcShopTopWindow != null && ConnectingDialogBase.Inst == null && !AcShopManager.Inst.IsClick, 3000, 5));
			FieldSession.Press("BackFlame");
			FieldSession.Press("ButtonYes");
			Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst == null && board.transform.localPosition == onScreen && !ConnectingDialogBase.IsExist && Object.FindObjectsOfType<QuestBar>().Length > 0, 2000, 5), board.transform.localPosition.ToString());
			FieldSession.Press("bt_close_1");
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 200, 5));

			session.Server.Answer(PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteShort(0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteShort(1);
				output.WriteInt(3);
			});
			session.MoveTo(session.Server.Account.FieldNo);
			QuestManager quests = GameSystem.inst.questManager;
			Assert.True(EngineLoop.StepUntil(() => quests.ContainsClearedQuest(3) && quests.isLoaded, 3000, 5));
			Assert.False(quests.ContainsAcceptedQuest(3));

			// The mine's quest (open once the hunt is cleared), a Quest Key held: the confirmation's
			// cancel shows the detail again; its open-quest button asks to use the key, whose yes takes the
			// quest, and the finish dialog's OK sends the finish with the key: the quest is cleared.
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 61, itemNo = 6701, itemCount = 1 } }));
			long[] finish = null;
			session.Server.Answer(PacketType.PACKET_TYPE_QUEST_FINISH, (BinaryInputStream request) =>
			{
				finish = new long[] { request.ReadInt(), request.ReadLongLong() };
				return (output) => { output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); output.WriteBool(false); };
			});
			FieldSession.Landed();
			genre = OpenTheBoard();
			Taps.Press(genre.gameObject);
			QuestBar opened = null;
			Assert.True(EngineLoop.StepUntil(() => (opened = System.Array.Find(Object.FindObjectsOfType<QuestBar>(), bar => bar.ListMenuItem.QuestElement?.quest_id == 4)) != null, 200, 5));
			Taps.Press(opened.gameObject);
			FieldSession.Press("hidden3289292817");
			CharacterTests.Tap<QuestConfirmMenu>("CancelButton", (confirm) => Assert.Equal("Cancel", CharacterTests.Part(confirm, "CancelButton").GetComponentInChildren<UILabel>().text));
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<QuestConfirmMenu>() == null && QuestDetailMenu.instance.gameObject.activeInHierarchy, 200, 5));
			FieldSession.Press("hidden3289292817");
			CharacterTests.Tap<QuestConfirmMenu>("QuestOpenButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			// The quest so taken, its finish dialog left by Cancel, then by the back key, gives the board back,
			// whose close frees play; the quest opened again each time
			foreach (bool back in new[] { false, true })
			{
				QuestFinishMenu left = null;
				Assert.True(EngineLoop.StepUntil(() => (left = Object.FindObjectOfType<QuestFinishMenu>()) != null && left.gameObject.activeInHierarchy, 2000, 5));
				if (back)
				{
					InputState.Down.Add(KeyCode.Escape);
				}
				else
				{
					Taps.Press(CharacterTests.Part(left, "CancelButton"));
				}
				Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<QuestConfirmMenu>() == null && !left && QuestListMenu.instance.gameObject.activeInHierarchy && Object.FindObjectOfType<QuestOrderCategoryMenu>().gameObject.activeInHierarchy, 200, 5));
				FieldSession.Press("bt_close_1");
				Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 200, 5));
				Taps.Press(OpenTheBoard().gameObject);
				Assert.True(EngineLoop.StepUntil(() => (opened = System.Array.Find(Object.FindObjectsOfType<QuestBar>(), bar => bar.ListMenuItem.QuestElement?.quest_id == 4)) != null, 200, 5));
				Taps.Press(opened.gameObject);
				FieldSession.Press("hidden3289292817");
				CharacterTests.Tap<QuestConfirmMenu>("QuestOpenButton");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
			}
			CharacterTests.Tap<QuestFinishMenu>("OkButton", (done) => Assert.Equal("Complete", CharacterTests.Part(done, "OkButton").GetComponentInChildren<UILabel>().text));
			Assert.True(EngineLoop.StepUntil(() => quests.ContainsClearedQuest(4), 2000, 5));
			Assert.Equal(new long[] { 4, 61 }, finish);
			// its OK then closes it and the confirmation, the list back
			CharacterTests.Tap<QuestFinishMenu>("OkButton", (done) => Assert.Equal("Yes", CharacterTests.Part(done, "OkButton").GetComponentInChildren<UILabel>().text));
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<QuestConfirmMenu>() == null && QuestListMenu.instance.gameObject.activeInHierarchy, 200, 5));
		}
	}

	// The text of the board's label of that name.
	static string Shown(QuestOrderCategoryMenu board, string name)
	{
		return System.Array.Find(board.GetComponentsInChildren<UILabel>(true), (label) => label.name == name).text;
	}

	// The field's quest board, walked to and touched: its menu's one genre bar, once it lists.
	internal static QuestBar OpenTheBoard()
	{
		FieldSession.WalkTo("Quest Board");
		FieldSession.Touch("Quest Board");
		Assert.True(EngineLoop.StepUntil(() => QuestListMenu.instance != null && UnityEngine.Object.FindObjectsOfType<QuestBar>().Length > 0 && UnityEngine.Object.FindObjectsOfType<QuestBar>()[0].ListMenuItem.Children != null, 3000, 5));
		return Assert.Single(UnityEngine.Object.FindObjectsOfType<QuestBar>());
	}

	// The quest of the board's genre bar chosen, its detail's accept button (after the confirmation's
	// open-quest button, which offers the shop's quest key, unpaid) and the confirmation's OK take it:
	// the server hears the accept of that quest (QUEST_ACCEPT) and holds it as taken from then on (its
	// list of taken quests, not yet advanced); its other commands get the stand-in's answers.
	internal static void Take(FieldSession session, QuestBar genre, int questId)
	{
		string accepted = null;
		session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
		{
			string command = request.ReadStdString(false);
			string args = request.ReadStdString(true);
			if (command == GameCommandConsts.QUEST_ACCEPT)
			{
				accepted = args;
				session.Server.Answer(PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST, (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteShort(1);
					output.WriteInt(questId);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteLongLong(0L);
					output.WriteBool(false);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteBool(false);
					output.WriteBool(false);
				});
			}
			return StandIn(session, command, args);
		});
		Taps.Press(genre.gameObject);
		QuestBar chosen = null;
		Assert.True(EngineLoop.StepUntil(() => (chosen = System.Array.Find(UnityEngine.Object.FindObjectsOfType<QuestBar>(), bar => bar.ListMenuItem.QuestElement?.quest_id == questId)) != null, 200, 5));
		Taps.Press(chosen.gameObject);
		FieldSession.Press("hidden3289292817");
		// A quest that a key opens (the slime hunt, by the settings' QuestOpenItem): the confirmation's
		// open-quest button offers the shop's quest key with its price, unpaid; the detail is back, and
		// its accept asks again.
		QuestConfirmMenu asked = null;
		Assert.True(EngineLoop.StepUntil(() => (asked = UnityEngine.Object.FindObjectOfType<QuestConfirmMenu>()) != null && asked.gameObject.activeInHierarchy, 200, 5));
		Assert.Equal("Open with a Key", CharacterTests.Part(asked, "QuestOpenButton").GetComponentInChildren<UILabel>().text);
		Taps.Press(CharacterTests.Part(asked, "QuestOpenButton"));
		BattleTests.ShopBuyEndsUnpaid("Quest Key");
		Assert.True(EngineLoop.StepUntil(() => asked == null && QuestDetailMenu.instance.gameObject.activeInHierarchy, 200, 5));
		FieldSession.Press("hidden3289292817");
		CharacterTests.Tap<QuestConfirmMenu>("OkButton", (confirm) =>
		{
			// The confirmation asks whether to accept the quest.
			string[] shown = System.Array.ConvertAll(confirm.GetComponentsInChildren<UILabel>(true), (label) => label.text);
			Assert.Contains("Accept the Quest", shown);
			Assert.Contains("Accept this quest?", shown);
		});
		Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.questManager.ContainsAcceptedQuest(questId), 2000, 5));
		Assert.Equal(questId.ToString(), accepted?.Split(' ')[0]);
	}

	// The stand-in server's own answer to that command.
	static System.Action<BinaryOutputStream> StandIn(FieldSession session, string command, string args)
	{
		ByteArrayOutputStream body = new ByteArrayOutputStream();
		new CommandRequestPacket(command, args).WriteRequestBody(new BinaryOutputStream(new DataOutputStream(body)));
		return GameServer.Replies.Answer(PacketType.PACKET_TYPE_COMMAND, body.toByteArray(), session.Server.Account)[0].Value;
	}
}
