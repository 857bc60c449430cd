using System;
using System.Linq;
using PvPRanking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Battle content: the WvW, PvP, siege, dungeon and event jobs opened as the program opens them
/// (their NPC, or the controller that a room's field entry makes) with the stand-in server's
/// content, and the rules their rankings, schedules and entries rest on.
/// </summary>
[Collection("Engine")]
public class BattleTests
{
	/// <summary>
	/// Rank: a force's icon carries the player's WvW rank, one below its id; the default
	/// rank and unknown ranks show the plain icon, and an unknown force none.
	/// </summary>
	[Fact]
	public void WvwForceIconCarriesTheRankAboveTheDefault()
	{
		// The shipped ranks: 1 (the default), 2 and 3.
		LoadShippedTables();
		Assert.Equal("Rank02Red", WvWForceInfoControler.GetForceIconName(1, 3));
		Assert.Equal("ZeroBlue", WvWForceInfoControler.GetForceIconName(2, 1));
		Assert.Equal("ZeroGreen", WvWForceInfoControler.GetForceIconName(3, 9));
		Assert.Equal(string.Empty, WvWForceInfoControler.GetForceIconName(7, 3));
	}

	// The shipped master data, loaded as the start loads it (GlobalResourceLoader.LoadSystemData).
	static void LoadShippedTables()
	{
		using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(System.IO.Path.Combine(MasterDataTests.DataDir(), "SystemDat.zip")))
		{
			Assert.True(EngineLoop.RunCoroutine(GlobalResourceLoader.LoadSystemData(null, zip, progress => { }), 200));
		}
	}

	static PvpTotalRanking Row(int character_no, int pvp_point, int rank, int sort_index)
	{
		return new PvpTotalRanking { character_no = character_no, name = "p" + character_no, pvp_point = pvp_point, rankingRank = rank, league_RankingRank = sort_index, sort_index = sort_index };
	}

	/// <summary>
	/// League ranking: the league ranking keeps the server's order, not the points,
	/// and a player not in it has no row of their own.
	/// </summary>
	[Fact]
	public void LeagueRankingKeepsTheServersOrder()
	{
		var league = new PvPTotalRankingContext(8, 2);
		league.GetRankingDatas(new[] { Row(5, 120, 2, 2), Row(7, 300, 1, 1) });
		Assert.Equal(new[] { 7, 5 }, Array.ConvertAll(league.ranking_list, row => row.id));
		Assert.Null(league.my_ranking);
	}

	/// <summary>
	/// Schedule: a weekly siege (day 1 is Sunday) is in session only strictly inside its
	/// hours on its day; otherwise the next session is on the coming hold day.
	/// </summary>
	[Fact]
	public void SiegeSessionIsFoundOnlyInsideItsHours()
	{
		// The shipped hold day (3, Tuesday) and hours (20:00 to 21:00).
		LoadShippedTables();
		SiegeTimeTableElement session = null;
		DateTime tuesday = new DateTime(2026, 12, 15, 20, 30, 0);
		Assert.True(SiegeMenuWindowManager.GetNearInSessionTimeTable(table => session = table, tuesday));
		Assert.Equal(tuesday, session.game_period);
		Assert.Equal("21:00:00", session.game_end_time);

		Assert.False(SiegeMenuWindowManager.GetNearInSessionTimeTable(table => session = table, new DateTime(2026, 12, 15, 20, 0, 0)));
		Assert.False(SiegeMenuWindowManager.GetNearInSessionTimeTable(table => session = table, new DateTime(2026, 12, 18, 20, 30, 0)));
		Assert.Equal(tuesday.AddDays(7).Date, session.game_period.Date);
	}

	/// <summary>
	/// Defense mode: the defense receptionist lists the server's rooms of its shop's
	/// mission (the shipped mission 1, whose key, the Potion, every member pays) and the entries
	/// left; a room tapped opens its detail (the mission's and the room's members, time and power
	/// ranges), whose join button refuses a player whose key is locked, naming the key,
	/// and otherwise asks to join and reserves a place in the room.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DefenseRoomEntryChecksTheKey(bool keyLocked)
	{
		var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 99L, itemNo = 6003, itemCount = 1, locked = keyLocked } };
		int stamina = 3;
		using (var session = new FieldSession((server) =>
		{
			server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			// Stamina 3 of 5 (the join reads it again), no drink of 3 used.
			server.Answer(PacketType.PACKET_TYPE_DEFENSE_GET_STATUS, (output) =>
			{
				foreach (int value in new[] { stamina, 5, 0, 3 })
				{
					output.WriteInt(value);
				}
			});
		}))
		{
			LogIn();
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) =>
			{
				output.WriteLongLong(0);
				output.WriteShort(1);
				WriteRoomRow(output, 42, "gate", 1);
			});
			// The room: for 2 (1 recruited), for powers up to 1000.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, 42, 0, 0, 0, 1, 1000, false, -1, 77, false, PvpRoomMode.Defense, PvRuleElement.TeamType.FREE, WritePlayers, 0));
			long reserved = 0;
			int reserves = 0, used = 0;
			// (the first reserve refused)
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, (request) =>
			{
				reserved = request.ReadLongLong();
				return (output) => output.WriteInt((int)(++reserves > 1 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL));
			});
			session.Server.Answer(PacketType.PACKET_TYPE_DEFENSE_STAMINA_RECOVER_ITEM_USE, (request) =>
			{
				used = request.ReadInt();
				stamina = 3;
				return (output) => output.WriteByte((byte)InventoryUseResponsePacket.Result.OK);
			});
			FieldSession.Visit("Defense Receptionist");
			DefenseRoomBar bar = null;
			// The list shows the rooms with a password while its check is ticked, as it starts.
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseTopWindow>() != null && Label(Shown<DefenseTopWindow>(), "_joinTicketTimeLabel") == "Entries left: 3" && !ConnectingDialogBase.IsExist, 2000, 5));
			// Its close button gives play back; visited again, its create button opens the room making
			// window, whose back key gives the list back.
			FieldSession.Press("_closeButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseTopWindow>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 2000, 5));
			FieldSession.Visit("Defense Receptionist");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseTopWindow>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("_createButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseCreateWindow>() != null && Shown<DefenseTopWindow>() == null, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseTopWindow>() != null && Shown<DefenseCreateWindow>() == null && !ConnectingDialogBase.IsExist, 2000, 5));
			// Its ranking button opens the ranking, whose close button gives the list back.
			FieldSession.Press("_rankingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseRankingTopWindow>() != null && Shown<DefenseTopWindow>() == null && !ConnectingDialogBase.IsExist, 2000, 5));
			// Its Details tell of the ranking in words; the mission's bar opens its detail, whose
			// Rewards list the mission's shipped reward tiers (2), and their Back and Close give the ranking back.
			FieldSession.Press("_descriptionButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec about && Array.Exists(about.GetComponentsInChildren<UILabel>(), label => label.text == "About the Ranking"), 2000, 5));
			FieldSession.Press("ComfirmationButton");
			DefenseRankingKindBar mission = null;
			Assert.True(EngineLoop.StepUntil(() => (mission = Shown<DefenseRankingKindBar>()) != null && mission.element != null, 2000, 5));
			Taps.Press(mission.gameObject);
			FieldSession.Press("_rewardButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseRankingRewardWindow>() != null, 2000, 5));
			Assert.Equal(2, Shown<DefenseRankingRewardWindow>().GetComponentsInChildren<DefenseRankingRewardBar>().Length);
			// each tier reads its ranks and its shipped reward: 5 Potions for the first, 2 for the second to the tenth.
			Assert.Equal(new[] { "Rank 1: Potion x5", "Ranks 2 to 10: Potion x2" }, Array.ConvertAll(Shown<DefenseRankingRewardWindow>().GetComponentsInChildren<DefenseRankingRewardBar>(),
				bar => Label(bar, "_rankLabel") + ": " + Label(bar, "_rewardLabel")));
			Assert.Equal(new[] { "Ranking Rewards", "OK" }, Array.ConvertAll(new[] { "labelTitle", "labelBackButton" }, name => Label(Shown<DefenseRankingRewardWindow>(), name)));
			FieldSession.Press("BackButton");
			FieldSession.Press("_closeButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseRankingTopWindow>() != null && Shown<DefenseRankingDetailWindow>() == null && Shown<DefenseRankingRewardWindow>() == null, 2000, 5));
			FieldSession.Press("_closeButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseTopWindow>() != null && Shown<DefenseRankingTopWindow>() == null && !ConnectingDialogBase.IsExist, 2000, 5));
			// Its stamina button, no stamina item held (the Potion is none), tells so, and closed, offers
			// the shop's defense stamina item, unpaid, and the window is back.
			FieldSession.Press("_ticketButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec notice && Shown<DefenseTopWindow>() == null
				&& Array.Exists(notice.GetComponentsInChildren<UILabel>(), label => label.text == "You hold no item that recovers stamina. The shop sells them."), 2000, 5));
			FieldSession.Press("ComfirmationButton");
			ShopBuyEndsUnpaid("Defense Stamina Drink");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseTopWindow>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("_passRoomCheckBox");
			Assert.True(EngineLoop.StepUntil(() => (bar = Shown<DefenseRoomBar>()) != null && bar.element.HasValue, 2000, 5));
			Assert.Equal("Gate Defense", bar.GetComponentInChildren<UILabel>().text);
			Taps.Press(bar.gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseJoinWindow>() != null, 2000, 5));
			// The mission's members (1 to 4), time (600 s) and power range (none: 1 to 999999), the
			// room's recruits and power range.
			Assert.Equal(new[] { "Recruiting 1", "10 min", "1 to 4", "1 to 999999", "0 to 1000" }, Array.ConvertAll(
				new[] { "_limitMemberValueLabel", "_playTimeValueLabel", "_memberValueLabel", "_inspectionValueLabel", "_limitInspectionValueLabel" },
				name => Label(Shown<DefenseJoinWindow>(), name)));
			FieldSession.Press("_joinButton");
			if (keyLocked)
			{
				Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
				Assert.Contains("Potion", string.Join("\n", Array.ConvertAll(Shown<OkWindowExec>().GetComponentsInChildren<UILabel>(), label => label.text)));
				Assert.Null(Shown<YesNoExec>());
				return;
			}
			// With stamina 0 the join offers the shop's drink, unpaid, and the join window is back and
			// answers; a drink got while the shop shows (the bag is read again) is chosen and used, and the
			// stamina it charges retries the join, whose refusal's notice gives the window back, which joins.
			stamina = 0;
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() != null, 2000, 5));
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<AcShopItemBuyDialog>() != null, 2000, 5));
			bag.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = 98L, itemNo = 6705, itemCount = 1 });
			ShopBuyEndsUnpaid("Defense Stamina Drink");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseJoinWindow>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("_joinButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() != null, 2000, 5));
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			FieldSession.Press("_selectButton");
			FieldSession.Press("DefenceStaminaWindow_OkButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DefenseStaminaChargeWindow>() is DefenseStaminaChargeWindow charge && Label(charge, "_itemNameLabel") == "Defense Stamina Drink", 2000, 5));
			FieldSession.Press("_chargeButton");
			Assert.True(EngineLoop.StepUntil(() => used == 6705 && Shown<OkWindowExec>() is OkWindowExec charged
				&& Array.Exists(charged.GetComponentsInChildren<UILabel>(), label => label.text == "Your stamina has recovered."), 2000, 5));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => reserves == 1 && Shown<OkWindowExec>() != null, 2000, 5));
			FieldSession.Press("ComfirmationButton");
			FieldSession.Press("_joinButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() != null, 2000, 5));
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => reserves == 2 && reserved == 42, 2000, 5));
		}
	}


	// The room as PvpRoomDetailResponsePacket reads it: red (the player's team) and blue, the
	// player on red; finished rooms carry the scores and the winner; open from the level given, with
	// that password.
	static void WriteRoom(BinaryOutputStream output, bool finished, int redScore, int blueScore, int winTeamIndex, int mapNo = 7, bool watchable = false, int lowestLevel = 1, string password = "")
	{
		WriteRoom(output, password, FieldVsRule.NORMAL, 42, 0, 0, 0, lowestLevel, 0, 0, finished, winTeamIndex, mapNo, watchable, PvpRoomMode.Pvp, PvRuleElement.TeamType.FREE, WritePlayers, redScore, blueScore);
	}

	// The room of this mode and team rule with these players and a team of each score (red, blue, gamma...).
	static void WriteRoom(BinaryOutputStream output, bool finished, int winTeamIndex, int mapNo, bool watchable, PvpRoomMode mode, PvRuleElement.TeamType rule, Action<BinaryOutputStream> players, params int[] scores)
	{
		WriteRoom(output, 42, 0, 0, 0, 1, 0, finished, winTeamIndex, mapNo, watchable, mode, rule, players, scores);
	}

	// The room (of that number) on a dungeon's floor, waiting that many seconds for its start, open
	// from that level and up to that power.
	static void WriteRoom(BinaryOutputStream output, long uid, int dungeon, int floor, int wait, int lowestLevel, int power, bool finished, int winTeamIndex, int mapNo, bool watchable, PvpRoomMode mode, PvRuleElement.TeamType rule, Action<BinaryOutputStream> players, params int[] scores)
	{
		WriteRoom(output, string.Empty, FieldVsRule.NORMAL, uid, dungeon, floor, wait, lowestLevel, 0, power, finished, winTeamIndex, mapNo, watchable, mode, rule, players, scores);
	}

	// The same room, locked with that password, of that battle rule, for powers from the lowest.
	static void WriteRoom(BinaryOutputStream output, string password, FieldVsRule vsRule, long uid, int dungeon, int floor, int wait, int lowestLevel, int lowestPower, int power, bool finished, int winTeamIndex, int mapNo, bool watchable, PvpRoomMode mode, PvRuleElement.TeamType rule, Action<BinaryOutputStream> players, params int[] scores)
	{
		output.WriteBool(true);
		output.WriteLongLong(uid);
		output.WriteShort((int)vsRule);
		output.WriteInt(0);
		output.WriteInt(300);
		output.WriteInt(1);
		output.WriteInt(wait);
		output.WriteInt(2);
		output.WriteInt(mapNo);
		output.WriteStdString(string.Empty, false);
		output.WriteStdString(password, false);
		output.WriteShort(scores.Length);
		for (int team = 0; team < scores.Length; team++)
		{
			output.WriteByte((int)GameConstants.TeamType.RED + team);
			output.WriteInt(scores[team]);
			output.WriteInt(0);
			output.WriteInt(scores[team]);
			output.WriteInt(0);
			output.WriteInt(0);
			output.WriteInt(0);
		}
		players(output);
		output.WriteBool(finished);
		output.WriteInt(winTeamIndex);
		output.WriteBool(false);
		// No mission, no time score, open to levels from the lowest to 200.
		foreach (int value in new[] { 0, 0, lowestLevel, 200 })
		{
			output.WriteInt(value);
		}
		output.WriteByte((int)mode);
		output.WriteByte((int)rule);
		output.WriteBool(watchable);
		output.WriteStdString("duel", false);
		output.WriteInt(dungeon);
		output.WriteLongLong(0);
		output.WriteLongLong(0);
		output.WriteLongLong(0);
		output.WriteInt(floor);
		foreach (int value in new[] { 0, 0, 0, lowestPower, power })
		{
			output.WriteInt(value);
		}
	}

	// The room's one player (number 1, the field's player) on red: 12 kills, ranking score 150.
	internal static void WritePlayers(BinaryOutputStream output)
	{
		output.WriteShort(1);
		WritePlayer(output, 1, GameConstants.TeamType.RED, "Aki");
	}

	// A player of the room (level 10, of that job): 12 kills, 3 deaths, score 4, ranking score 150.
	static void WritePlayer(BinaryOutputStream output, int characterNo, GameConstants.TeamType team, string name, int job = 0)
	{
		output.WriteInt(characterNo);
		output.WriteByte((int)team);
		output.WriteInt(10);
		output.WriteInt(job);
		output.WriteStdString(name, false);
		output.WriteInt(12);
		output.WriteInt(3);
		output.WriteInt(4);
		output.WriteInt(150);
		for (int i = 0; i < 6; i++)
		{
			output.WriteInt(0);
		}
		output.WriteBool(false);
		output.WriteBool(false);
	}

	// The field session's login (the program's own) has entered the field.
	static void LogIn()
	{
		Assert.True(NetManager.inst.isLogin);
	}

	// Enters field fieldNo as the program does (as the portal tests do), with the start's atlases
	// (which the mini-map's NPC marks and the menus' icons draw from): the server moves the
	// player's character there, the push on which NetManager logs in to that map (LoginTask),
	// whose room detail (when the room is given) makes the room's controller; entering answers
	// what the login asks of the player.
	internal static FieldPlayTests.MapLogin EnterField(FieldSession session, int fieldNo, Action<BinaryOutputStream> room = null, Action entering = null)
	{
		FieldPlayTests.Play(session);
		EngineLoop.FixedFrameTime = 0f;
		var login = new FieldPlayTests.MapLogin(fieldNo);
		if (room != null)
		{
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, room);
		}
		// The player's character (ChrInfoResponsePacket): number 1, Aki, on the red team.
		session.Server.Answer(PacketType.PACKET_TYPE_CHRINFO, (request) =>
		{
			int seat = request.ReadByte();
			return (output) =>
			{
				output.WriteByte(seat);
				output.WriteStdString("Aki", false);
				for (int i = 0; i < 5; i++)
				{
					output.WriteByte(0);
				}
				output.WriteInt(1);
				output.WriteShort(1);
				output.WriteInt(0);
				output.WriteStdString(string.Empty, false);
				output.WriteByte((int)GameConstants.TeamType.RED);
				output.WriteJavaFloat(1f);
			};
		});
		session.MoveTo(fieldNo);
		entering?.Invoke();
		Assert.True(login.Entered());
		return login;
	}

	// The window of that kind on screen (the UI's windows are made from their prefabs).
	static T Shown<T>() where T : Component
	{
		return Array.Find(Resources.FindObjectsOfTypeAll<T>(), window => window.gameObject.activeInHierarchy);
	}

	// The text of the window's label of that name (null where it has none).
	static string Label(Component window, string name)
	{
		return Array.Find(window.GetComponentsInChildren<UILabel>(true), label => label.name == name)?.text;
	}

	/// <summary>
	/// Entering a PvP room's field makes its controller; the server's start notice starts
	/// the match and shows both teams' scores, its finish notice ends it, and the room's final
	/// result (red, the player's team, won) opens the result window with the win and the
	/// player's points; closing it leaves for the PvP reception. Its way out asks first.
	/// </summary>
	[Fact]
	public void PvpMatchRunsFromTheStartNoticeToTheResultWindow()
	{
		using (var session = FieldPlayTests.Field())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL, WritePlayers);
			// A room 30 seconds before its start.
			using (EnterField(session, 77, (output) => WriteRoom(output, 42, 0, 0, 30, 1, 0, false, -1, 7, false, PvpRoomMode.Pvp, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				PvController controller = PvController.m_inst;
				Assert.False(controller.isEvent201502PvP);
				// Its way out, shown while the room waits, asks in words; its No keeps the player in the room.
				LeaveAsks("Confirm", "Leave the room and go back to the PvP reception?");
				CharacterTests.Tap<YesNoExec>("Button_No");
				Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() == null && UIManager.MainUIVisible, 2000, 5));

				session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Start));
				Assert.True(EngineLoop.StepUntil(() => controller.IsGameFighting(), 2000, 5));
				Assert.False(NetManager.inst.isDamageAnnul);
				Assert.True(EngineLoop.StepUntil(() => Shown<UGUI.DungeonController.PvpCountPanel>() != null, 2000, 5));
				string points = StringTable.GetStringTable(StringTable.TableData.P2V_CountText_TEN);
				Assert.Equal("0" + points, Shown<UGUI.DungeonController.PvpCountPanel>().redResultCountLabel.text);
				Assert.Equal("0" + points, Shown<UGUI.DungeonController.PvpCountPanel>().blueResultCountLabel.text);

				session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, true, 3, 1, 0));
				session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Finish));
				Assert.True(EngineLoop.StepUntil(() => Shown<PvResult>() != null, 8000, 5));
				PvResult result = Shown<PvResult>();
				Assert.True(EngineLoop.StepUntil(() => result.transform.Find("getPointLabel").GetComponent<UILabel>().text == "150pt", 2000, 5));
				Assert.Equal(StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_KNIGHT) + StringTable.GetStringTable(StringTable.TableData.PARTY_RESULT_WIN),
					result.transform.Find("resultTextLabel").GetComponent<UILabel>().text);
				Assert.True(SceneManager.invalidGamePlay);

				// Its battle list opens the detail, which lists the room's player on red with his kills;
				// the detail's OK gives the result back.
				CharacterTests.Tap<PvResult>("BattleListButton");
				PvResultPlayerBar bar = null;
				Assert.True(EngineLoop.StepUntil(() => Shown<PvResultDetail>() != null && (bar = Array.Find(Shown<PvResultDetail>().GetComponentsInChildren<PvResultPlayerBar>(), each => each.transform.parent.name == "BarParent0")) != null, 2000, 5));
				Assert.Null(Shown<PvResult>());
				Assert.Equal("Aki", bar.transform.Find("nameLabel").GetComponent<UILabel>().text);
				CharacterTests.Tap<PvResultDetail>("OkButton");
				Assert.True(EngineLoop.StepUntil(() => Shown<PvResultDetail>() == null && Shown<PvResult>() == result, 2000, 5));
				RoomLeft(session);
				CharacterTests.Tap<PvResult>("CloseButton");
				// and the player reaches the PvP reception, field 1, where the PvP Receptionist stands
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 2000, 5));
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// The event's controller, made by the field entry of an event field, shows the
	/// player's kills and rank that the server gives on its timer panel; the panel's button
	/// fetches the result and opens the result window with the player's row and the top rows.
	/// </summary>
	[Fact]
	public void EventFieldShowsTheScoreAndItsButtonTheResult()
	{
		using (var session = FieldPlayTests.Field())
		{
			// The event field's field-in reply says the event is held there.
			session.Server.Answer(PacketType.PACKET_TYPE_MOBFIELD_IN, (output) => WriteFieldIn(output, session.Server.Port, 78, true));
			session.Server.Answer(PacketType.PACKET_TYPE_EVENT201509_GET_SCORE, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				foreach (int value in new[] { 5, 3, 40, 1, 0, 120 })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_EVENT201509_GET_RESULT, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				WriteEventRow(output, 3, "Aki", 12, 5);
				output.WriteByte(2);
				WriteEventRow(output, 1, "Ben", 30, 9);
				WriteEventRow(output, 2, "Cho", 20, 7);
			});
			using (EnterField(session, 78))
			{
				Event201509.EventController controller = UnityEngine.Object.FindObjectOfType<Event201509.EventController>();
				Event201509.TimerUI timer = Shown<Event201509.TimerUI>();
				Text ranking = timer.transform.Find("m_ranking_label").GetComponent<Text>();
				Assert.True(EngineLoop.StepUntil(() => ranking.text == "Kills 5  Rank 3", 2000, 5));

				// The panel's button, tapped.
				FieldSession.Press("_button");
				Assert.True(EngineLoop.StepUntil(() => Shown<Event201509.ResultWindow>() != null, 2000, 5));
				Event201509.ResultWindow result = Shown<Event201509.ResultWindow>();
				Assert.Equal("3", result.transform.Find("m_rank_label").GetComponent<UILabel>().text);
				Assert.Equal("Aki", result.transform.Find("m_name_label").GetComponent<UILabel>().text);
				Assert.False(UIManager.MainUIVisible);
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	// The field-in reply (MobfieldInResponse) on field fieldNo, as the stand-in gives it, saying
	// whether the 2015-09 event (or the ASF guild battle) is held there.
	static void WriteFieldIn(BinaryOutputStream output, int port, int fieldNo, bool event201509, bool asfGuildBattle = false)
	{
		output.WriteByte((int)MapApiResult.Success);
		output.WriteInt(port);
		output.WriteBool(false);
		output.WriteInt(fieldNo);
		output.WriteInt(fieldNo);
		output.WriteShort(1);
		for (int i = 0; i < 6; i++)
		{
			output.WriteJavaFloat(0f);
		}
		output.WriteBool(false);
		output.WriteByte(0);
		output.WriteBool(false);
		output.WriteBool(asfGuildBattle);
		output.WriteBool(event201509);
		output.WriteBool(false);
	}

	static void WriteEventRow(BinaryOutputStream output, int rank, string name, int level, int kills)
	{
		output.WriteInt(rank);
		output.WriteStdString(name, false);
		output.WriteShort(level);
		output.WriteInt(kills);
	}

	/// <summary>
	/// The server's move into a fort's field makes the siege's controller (the login to a
	/// siege field): it finds the fort of the field, reads the fort's battle from the server, sees
	/// the player's alliance attacking it, shows the owner guild and counts the battle's time
	/// left down with the string table's countdown text; its way out asks in words and leads to the siege reception.
	/// </summary>
	[Fact]
	public void SiegeFieldCountsDownTheFortsBattle()
	{
		using (var session = FieldPlayTests.Field())
		{
			float entered = Time.time;
			using (EnterFort(session, out TowerAttackController controller))
			{
				Assert.Equal(3, controller.FortNo);
				Assert.True(controller.IsAttackGuild);

				Assert.True(EngineLoop.StepUntil(() => controller.IsGamePlaying(), 2000, 5));
				Assert.True(EngineLoop.StepUntil(() => Shown<UGUI.DungeonController.PvpCountPanel>() != null, 2000, 5));
				UGUI.DungeonController.PvpCountPanel panel = Shown<UGUI.DungeonController.PvpCountPanel>();
				EngineLoop.Step(2);
				Assert.Equal("Owners", panel.redResultCountLabel.text);
				// The battle's 125 seconds, less no more than the frames since the server moved the player.
				var texts = new System.Collections.Generic.List<string>();
				for (int left = 125; left >= 125 - (int)(Time.time - entered) - 1; left--)
				{
					texts.Add(string.Format("Time left {0:00}:{1:00}", left / 60, left % 60));
				}
				Assert.Contains(panel.countLabel.text, texts);
				// Its way out asks in words and, said yes to, takes the player to the siege reception, field 1.
				LeaveAsks("Leave the Siege", "Leave the siege and go back to the siege reception?");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				UnityEngine.Object.Destroy(controller.gameObject);
				TowerAttackController.m_inst = null;
			}
		}
	}

	// Enters fort 3's field (41) as the program does: the login to a siege field makes the siege's
	// controller, the server giving the forts' battles (fort 3 owned by the guild "Owners", 125
	// seconds left) and the player's alliance (2), not the owner (5); the login's notice that the
	// player is away from the original server is confirmed.
	static FieldPlayTests.MapLogin EnterFort(FieldSession session, out TowerAttackController controller)
	{
		AnswerForts(session);
		FieldPlayTests.MapLogin login = EnterField(session, 41, null, () => CharacterTests.Tap<OkWindowExec>("ComfirmationButton"));
		controller = TowerAttackController.m_inst;
		return login;
	}

	// The server's answers on the battles of the shipped forts 2 (fields 21 to 25) and 3 (fields 41
	// to 45) and on the player's alliance, as EnterFort tells.
	static void AnswerForts(FieldSession session)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_INFO_LIST, (output) =>
		{
			output.WriteByte(2);
			WriteFort(output, 2, "Others", 600);
			WriteFort(output, 3, "Owners", 125);
		});
		session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO, (output) =>
		{
			output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			output.WriteInt(2);
			output.WriteInt(4);
			output.WriteStdString("Mine", false);
			output.WriteInt(1);
			output.WriteByte(0);
			output.WriteByte(0);
			output.WriteLongLong(0);
		});
	}

	// The player's guild (9, Knights, Aki a member), as the guild info reply reads it.
	static void AnswerGuild(FieldSession session)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (output) =>
		{
			output.WriteBool(true);
			output.WriteInt(9);
			output.WriteStdString("Knights", false);
			output.WriteShort(3);
			output.WriteInt(0);
			output.WriteInt(1);
			output.WriteStdString("Welcome", true);
			output.WriteByte(1);
			output.WriteInt(1);
			output.WriteStdString("Aki", false);
			output.WriteShort(10);
			output.WriteByte(1);
			output.WriteShort(1);
			output.WriteBool(false);
			output.WriteByte(0);
		});
	}

	// A fort's battle as FortInfoListResponse reads it: owned by alliance 5, under way for 10
	// seconds with the given seconds left.
	static void WriteFort(BinaryOutputStream output, int fortNo, string ownerGuild, int restSeconds)
	{
		output.WriteInt(5);
		output.WriteInt(9);
		output.WriteStdString(ownerGuild, false);
		output.WriteInt(fortNo);
		output.WriteInt(1);
		output.WriteInt(0);
		output.WriteBool(true);
		output.WriteInt(10);
		output.WriteInt(restSeconds);
		output.WriteLongLong(0);
	}

	/// <summary>
	/// The server's move into a challenge dungeon's first floor makes its controller (the
	/// login's room detail is a room of the shipped dungeon 1 on its floor 1, 20 seconds before its
	/// start): it counts the wait down and stands by once the wait has run out; the server's start
	/// notice starts the floor's countdown, and its finish notice clears the dungeon: the
	/// controller ends and offers the way out.
	/// </summary>
	[Fact]
	public void ChallengeDungeonIsEnteredAndCleared()
	{
		using (var session = FieldPlayTests.Field())
		{
			using (EnterField(session, 77, (output) => WriteRoom(output, 42, 1, 1, 20, 1, 0, false, -1, 77, false, PvpRoomMode.Challenge, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				CDgnController controller = CDgnController.m_inst;
				// Frames of a tenth of a second: the wait's count shows once the room's first 5
				// seconds are over, and the room stands by when the 20 seconds have run out.
				float entered = Time.unscaledTime;
				EngineLoop.FixedFrameTime = 0.1f;
				Assert.True(EngineLoop.StepUntil(() => Shown<UGUI.DungeonController.CountPanel>() != null, 1000));
				Assert.Equal(PvController.PvState.Waiting, controller.GetState());
				Assert.True(EngineLoop.StepUntil(() => controller.GetState() == PvController.PvState.Stundby, 1000));
				// The wait counted from the room's login, which ended a moment (up to a few seconds)
				// before this test's frames began.
				Assert.InRange(Time.unscaledTime - entered, 10f, 20.5f);
				Assert.Null(Shown<UGUI.DungeonController.CountPanel>());
				EngineLoop.FixedFrameTime = 0f;

				session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Start));
				Assert.True(EngineLoop.StepUntil(() => Shown<UGUI.DungeonController.CountPanel>() != null, 2000, 5));
				Assert.Equal(PvController.PvState.Playing, controller.GetState());

				session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Finish));
				Assert.True(EngineLoop.StepUntil(() => controller.GetState() == PvController.PvState.End, 2000, 5));
				Assert.True(EngineLoop.StepUntil(() => UIManager.existExitButton, 2000, 5));
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// Challenge dungeon result: the server's move into a challenge dungeon's reward room (floor 999 of
	/// the shipped dungeon 1) places a reward box for each floor cleared that the server lists;
	/// the box touched shows that floor's rewards.
	/// </summary>
	[Fact]
	public void ChallengeDungeonRewardRoomShowsTheClearedFloorsRewards()
	{
		using (var session = FieldPlayTests.Field())
		{
			// Floor 1's box, judged: four potions.
			session.Server.Answer(PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1);
				output.WriteShort(0);
				output.WriteByte(1);
				output.WriteShort(1);
				output.WriteInt(6003);
				output.WriteShort(4);
				output.WriteInt(0);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteByte(0);
			});
			using (EnterField(session, 78, (output) => WriteRoom(output, 42, 1, 999, 0, 1, 0, true, -1, 78, false, PvpRoomMode.Challenge, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				FieldSession.Visit("Reward Box");
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonRewardItemBar>() != null, 2000, 5));
				string reward = Shown<ChallengeDungeonRewardItemBar>().transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text;
				Assert.StartsWith("Potion", reward);
				Assert.EndsWith("4", reward);
				Assert.True(SceneManager.invalidGamePlay);
			}
		}
	}

	/// <summary>
	/// Challenge dungeon judge: an unjudged box touched, with the judge item (the settings'
	/// RewardJudgeItemNo, the Judge Crystal) held, the reward window's judge button and the judge
	/// window's own ask the server to judge with the crystal held; its answer is told (the judge done,
	/// or its failure), and the notice closed closes the reward window.
	/// </summary>
	[Theory]
	[InlineData(ServerApiResult.GAMEAPIRESULT_OK, "Judged", "The rewards were judged.")]
	[InlineData(ServerApiResult.GAMEAPIRESULT_FAIL, "Judge Failed", "The rewards could not be judged.")]
	public void ChallengeDungeonRewardIsJudgedWithTheJudgeItemHeld(ServerApiResult answer, string title, string told)
	{
		using (var session = FieldPlayTests.Field())
		{
			var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 98L, itemNo = 6801, itemCount = 1 } };
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			// Floor 1's box, not judged: four potions.
			session.Server.Answer(PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1);
				output.WriteShort(0);
				output.WriteByte(0);
				output.WriteShort(1);
				output.WriteInt(6003);
				output.WriteShort(4);
				output.WriteInt(0);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteByte(0);
			});
			long judgedWith = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_CHALLENGEITEM_EXPERT, (request) =>
			{
				judgedWith = request.ReadLongLong();
				return (output) => output.WriteInt((int)answer);
			});
			using (EnterField(session, 78, (output) => WriteRoom(output, 42, 1, 999, 0, 1, 0, true, -1, 78, false, PvpRoomMode.Challenge, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				FieldSession.Visit("Reward Box");
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonRewardItemBar>() != null, 2000, 5));
				FieldSession.Press("hidden1075753391");
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonJudgeWindow>() != null, 2000, 5));
				Assert.Equal("Use a Judge Crystal to judge the rewards?", Label(Shown<ChallengeDungeonJudgeWindow>(), "m_ConfirmationLabel"));
				FieldSession.Press("OKButton");
				Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec notice && new[] { title, told }
					.All(words => Array.Exists(notice.GetComponentsInChildren<UILabel>(), label => label.text == words)), 2000, 5));
				Assert.Equal(98L, judgedWith);
				FieldSession.Press("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonJudgeWindow>() == null && Shown<ChallengeDungeonRewardWindow>() == null, 2000, 5));
			}
		}
	}

	/// <summary>
	/// A floor's box opened and emptied shows the bag and the box's list with no reward; their page
	/// arrows keep both on their one page. An empty bag shows its bar off; a potion held is
	/// listed, and its bar tapped asks how many to throw away.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ChallengeDungeonRewardRoomShowsAnEmptiedBox(bool potionHeld)
	{
		using (var session = FieldPlayTests.Field())
		{
			var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag>();
			if (potionHeld)
			{
				bag.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = 99L, itemNo = 6003, itemCount = 1 });
			}
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			// Floor 1's box, opened, its items all taken.
			session.Server.Answer(PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1);
				output.WriteShort(0);
				output.WriteByte(2);
				output.WriteShort(0);
			});
			using (EnterField(session, 78, (output) => WriteRoom(output, 42, 1, 999, 0, 1, 0, true, -1, 78, false, PvpRoomMode.Challenge, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				FieldSession.Visit("Reward Box");
				// Both read: the bag's weight shown, the box's bar shown.
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonRewardBagWindow>() is ChallengeDungeonRewardBagWindow window && Label(window, "m_WeightLabel")?.Contains("g/") == true
					&& Shown<ChallengeDungeonRewardBoxItemBar>() != null, 2000, 5));
				foreach (Component window in new Component[] { Shown<ChallengeDungeonRewardBagWindow>(), Shown<ChallengeDungeonRewardBoxWindow>() })
				{
					Taps.Press(CharacterTests.Part(window, "m_BarPageCtrl/m_LeftArrow"));
					Taps.Press(CharacterTests.Part(window, "m_BarPageCtrl/m_RightArrow"));
				}
				EngineLoop.Step(2);
				ChallengeDungeonRewardBoxItemBar[] rewards = Array.FindAll(Shown<ChallengeDungeonRewardBoxWindow>().GetComponentsInChildren<ChallengeDungeonRewardBoxItemBar>(), bar => bar.gameObject.activeInHierarchy);
				Assert.True(rewards.Length == 1 && rewards[0].Element == null);
				ItemInfoBar[] held = Array.FindAll(Shown<ChallengeDungeonRewardBagWindow>().GetComponentsInChildren<ItemInfoBar>(), bar => bar.gameObject.activeInHierarchy);
				Assert.Single(held);
				if (!potionHeld)
				{
					Assert.True(held[0].IsOffMode);
					return;
				}
				Assert.StartsWith("Potion", Label(held[0], "m_ItemNameLabel"));
				Taps.Press(held[0].gameObject);
				Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionItemCountWindow>() != null && Shown<ChallengeDungeonRewardBagWindow>() == null, 2000, 5));
			}
		}
	}

	/// <summary>
	/// A floor's box opened and holding a reward lists it; its bar tapped asks whether to take it.
	/// </summary>
	[Fact]
	public void ChallengeDungeonRewardBoxAsksToTakeTheRewardTapped()
	{
		using (var session = FieldPlayTests.Field())
		{
			// Floor 1's box, opened, holding four potions.
			session.Server.Answer(PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1);
				output.WriteShort(0);
				output.WriteByte(2);
				output.WriteShort(1);
				output.WriteInt(6003);
				output.WriteShort(4);
				output.WriteInt(0);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteByte(0);
			});
			using (EnterField(session, 78, (output) => WriteRoom(output, 42, 1, 999, 0, 1, 0, true, -1, 78, false, PvpRoomMode.Challenge, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				FieldSession.Visit("Reward Box");
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonRewardBoxItemBar>() is ChallengeDungeonRewardBoxItemBar bar && bar.Element?.itemNo == 6003, 2000, 5));
				Taps.Press(Shown<ChallengeDungeonRewardBoxItemBar>().gameObject);
				Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonRewardAcceptWindow>() != null && Shown<ChallengeDungeonRewardBoxWindow>() == null, 2000, 5));
			}
		}
	}

	/// <summary>
	/// Rank: the guild-war NPC opens the WvW rank window, which lists the ranks above
	/// the default one and marks the one after the player's rank that the server gives as the
	/// next to get; that one got (its bar, the get button, yes), the result names it and the list,
	/// the player now at the top rank, marks none; closing it gives play back.
	/// </summary>
	[Fact]
	public void WvwNpcShowsTheRanksAndMarksTheNextOne()
	{
		// The shipped ranks: Recruit (the default), Soldier and Captain.
		using (var session = new FieldSession())
		{
			LogIn();
			// The player's rank (Soldier, then the one the server registers).
			int rank = 2;
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_RANK_INFO, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				foreach (int value in new[] { rank, 10, 1, 0, 3600 })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_REGISTER_RANK_INFO, (input) =>
			{
				rank = input.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Visit("Guild War Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWRank.RankGetWindow>() != null, 2000, 5));
			BarListManager list = Shown<WvWRank.RankGetWindow>().transform.Find("m_rank_list").GetComponent<BarListManager>();
			Assert.True(EngineLoop.StepUntil(() => list.meta_datas.Length == 2, 2000, 5));
			WvWRank.RankBar.BarMetaData[] shown = Array.ConvertAll(list.meta_datas, data => (WvWRank.RankBar.BarMetaData)data);
			Assert.Equal(new[] { 2, 3 }, Array.ConvertAll(shown, data => data.id));
			Assert.Equal(new[] { false, true }, Array.ConvertAll(shown, data => data.is_next_player_rank));
			Assert.True(SceneManager.invalidGamePlay);

			Taps.Press(Array.Find(list.bar_list.ToArray(), bar => ((WvWRank.RankBar.BarMetaData)bar.MetaData).id == 3).gameObject);
			FieldSession.Press("m_get_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
			EngineLoop.Step(2);
			Taps.Press(UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>().YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(3, rank);
			Assert.Contains("You are now a Captain.", Array.ConvertAll(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>().GetComponentsInChildren<UILabel>(), label => label.text));
			EngineLoop.Step(2);
			Taps.Press(CharacterTests.Part(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>(), "m_ok_button_label").transform.parent.gameObject);
			// The list asked again: at the top rank, no rank is the next.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() == null
				&& Array.TrueForAll(list.meta_datas, data => !((WvWRank.RankBar.BarMetaData)data).is_next_player_rank), 2000, 5));

			CharacterTests.Tap<WvWRank.RankGetWindow>("m_close_button");
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 2000, 5));
			Assert.Null(Shown<WvWRank.RankGetWindow>());
		}
	}

	// The server's mob notice of the weapon (mob 900) on seat 20, on the red team, summoned by the
	// player (seat 3): the first starts the load of its shipped model (m_cannon, whose bones the
	// weapon aims, seats and fires from), the client making no mob before it is loaded; the
	// server's next notice of it makes the mob.
	static void PushWeapon(FieldSession session)
	{
		for (int notice = 0; notice < 2; notice++)
		{
			session.Server.Push(PacketType.PACKET_TYPE_MOBINFO, (output) =>
			{
				output.WriteByte(20);
				output.WriteInt(900);
				output.WriteJavaFloat(1f);
				output.WriteJavaFloat(1f);
				output.WriteJavaFloat(1f);
				output.WriteByte((int)GameConstants.TeamType.RED);
				output.WriteByte(100);
				output.WriteShort(1);
				output.WriteByte(0);
				output.WriteInt(900);
				output.WriteShort(3);
			});
			Assert.True(EngineLoop.StepUntil(() => SceneManager.mobManager.loadResouce("m_cannon") != null, 2000, 5));
		}
	}

	// The server's notice that puts the player (on the seat that the login gave it) on the red team.
	static void JoinRed(FieldSession session)
	{
		SeatNo seat = PlayerController.inst.seatId;
		session.Server.Push(PacketType.PACKET_TYPE_TEAM_TYPE_CHANGE_NOTIFY, (output) =>
		{
			output.WriteShort((int)seat);
			output.WriteInt((int)GameConstants.TeamType.RED);
		});
		Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.RED, 2000, 5));
	}

	/// <summary>
	/// Reception: the WvW receptionist asks the server for the player's WvW copy; the
	/// server holding none, the reception closes and play is given back. With the copy on a field
	/// other than its force's lobby, the front return, confirmed, is refused with a notice; its OK
	/// gives the menu back, whose Close ends it.
	/// </summary>
	[Fact]
	public void WvwReceptionistClosesWhenTheServerHoldsNoCopy()
	{
		var log = new System.IO.StringWriter();
		using (var session = new FieldSession((server) => server.LogTo = log))
		{
			LogIn();
			FieldSession.Visit("WvW Receptionist");
			// (The server writes its log under the log's lock, from its own thread.)
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("WORLDOVER_INFO_GET"); }, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<WvWPrepareMenuWindow>() == null && !SceneManager.invalidGamePlay, 2000, 5));
			// The copy: player 5 of the red force (1), on field 801, one team change left.
			session.Server.Answer(PacketType.PACKET_TYPE_WORLDOVER_INFO_GET, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteBool(true);
				foreach (int value in new[] { 5, 1, 801 })
				{
					output.WriteInt(value);
				}
				output.WriteByte(1);
			});
			// The three forces' scores (number, total, today's).
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO, (output) =>
			{
				output.WriteShort(3);
				for (int force = 1; force <= 3; force++)
				{
					output.WriteInt(force);
					output.WriteInt(0);
					output.WriteInt(0);
				}
			});
			FieldSession.Visit("WvW Receptionist");
			CharacterTests.Tap<WvWLeftMenuWindow>("Button1");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			CharacterTests.Tap<WvWLeftMenuWindow>("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<WvWPrepareMenuWindow>() == null && !SceneManager.invalidGamePlay, 2000, 5));
		}
	}

	/// <summary>
	/// Weapon: on the WvW server (reached through the preparer) the weapon that the
	/// player summoned, announced by the server's mob notice, stands in the field as an
	/// installation weapon; its boarding NPC asks,
	/// and on yes sends the object's attribute, and the player boards the weapon the server
	/// seats it on: the player, the weapon and the camera take the weapon the server names, and the
	/// main menu gives way to the boarding shortcuts.
	/// </summary>
	[Fact]
	public void WvwWeaponIsBoardedOnTheSeatTheServerGives()
	{
		// The seat the field entry gives the player, which summoned the weapon (on seat 1, the
		// login's, the summoned weapon is gone again before the boarding's answer seats the player on it).
		using (var session = new FieldSession((server) => server.Account.Seat = 3))
		{
			LogIn();
			EnterWvW();
			// Frames of a fixed 0.02 s.
			var log = FieldPlayTests.Play(session);
			JoinRed(session);
			int sent = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_INTO_WEAPON, (input) =>
			{
				sent = input.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteShort(20);
					output.WriteInt(31);
					output.WriteInt(60);
				};
			});
			// The weapon's seat, the object's NPC (900) that the server places there.
			PlaceObjectNpc(session, 900, 900);
			FieldSession.Visit("Cannon Seat");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoExec>() != null, 2000, 5));
			// The weapon, which the server refreshes no more, stays 30 seconds of game time from
			// its notice (gone, it would give the main menu back): from here frames go by the
			// clock, so that the server's answers, however slow this machine runs, come well
			// within them.
			EngineLoop.FixedFrameTime = 0f;
			PushWeapon(session);
			InstallationWeapon.InstallationWeaponController weapon = null;
			Assert.True(EngineLoop.StepUntil(() => (weapon = SceneManager.mobManager.GetMobBySeatId((SeatNo)20) as InstallationWeapon.InstallationWeaponController) != null, 2000, 5));
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			// The boarding asked for and answered; the service ends once the player has boarded:
			// it gives the main UI back.
			Assert.True(EngineLoop.StepUntil(() => sent != 0 && !NetManager.inst.FindPacketTask(typeof(WvWWeapon.WvWWeaponGetIntoResponsePacket)), 20000, 1));
			Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.boardingWeapon != null && UIManager.MainUIVisible, 2000, 5));
			Assert.Equal(5, sent);
			Assert.Same(weapon, PlayerController.inst.boardingWeapon);
			Assert.Equal(31, weapon.weaponInfo.id);
			Assert.Equal(6f, PlayerCamera.inst.Distance);
			Assert.False(UIManager.mainMenuActive);
			// The stick aims it, its bar's fire (the shipped skill 91) fires from its
			// muzzle, and its leave asks the server to get off, giving the main menu and the walk back.
			int left = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_OUT_WEAPON, (input) => { left++; return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); });
			try
			{
				Vector3 aim = weapon.rotate;
				FieldSession.Hold(new Vector2(1f, 0f), 0.3f);
				Assert.True(EngineLoop.StepUntil(() => weapon.rotate.y > aim.y, 200, 5));
				FieldSession.Press("_skillButtons0", 0.1f);
				Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("PACKET_TYPE_INVOKESKILL_WITH_DIRECTION"); }, 200, 5));
				EngineLoop.Step(100);
				FieldSession.Press("_skillButtons1", 0.1f);
				Assert.True(EngineLoop.StepUntil(() => left == 1 && PlayerController.inst.boardingWeapon == null && UIManager.mainMenuActive, 2000, 5));
				Vector3 seat = PlayerController.inst.transform.position;
				FieldSession.Hold(new Vector2(0f, 1f), 0.5f);
				Assert.True(EngineLoop.StepUntil(() => Vector3.Distance(PlayerController.inst.transform.position, seat) > 0.5f, 200, 5));
				// Boarded again, the back key's press and release leave it, asking nothing.
				FieldSession.Visit("Cannon Seat");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.boardingWeapon != null && UIManager.MainUIVisible, 2000, 5));
				InputState.Down.Add(KeyCode.Escape);
				EngineLoop.Step(1);
				InputState.Up.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => left == 2 && PlayerController.inst.boardingWeapon == null && UIManager.mainMenuActive, 2000, 5));
				Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
			}
			finally
			{
				TouchButtonManager.Reset();
			}
		}
	}

	// The server's command that places the shipped WvW object's NPC on the object (a few metres
	// ahead of where the field entry puts the player).
	static NPCController PlaceObjectNpc(FieldSession session, int objectId, int npcNo)
	{
		session.Server.Push(PacketType.PACKET_TYPE_COMMAND, (output) =>
		{
			output.WriteStdString("hidden3543191460", false);
			output.WriteStdString(objectId + " " + npcNo, true);
		});
		NPCController placed = null;
		Assert.True(EngineLoop.StepUntil(() => (placed = Array.Find(UnityEngine.Object.FindObjectsOfType<NPCController>(), added => added.siegeObjectID == objectId)) != null, 2000, 5));
		return placed;
	}

	/// <summary>
	/// Weapon built: on the WvW server, in a fort's field that the player's alliance
	/// attacks, a siege object's NPC opens the build menu on that object's weapons with the crystals held (the
	/// status's money, as the WvW server keeps them) against the chosen one's cost; its build
	/// button, confirmed, asks the server for that weapon (a first ask refused for the site's build
	/// limit is told so), and the weapon the server then spawns on
	/// the seat it named is boarded.
	/// </summary>
	[Fact]
	public void SiegeObjectNpcBuildsTheChosenWeaponAndBoardsIt()
	{
		// The player on seat 3, which the weapon's summoner names.
		using (var session = new FieldSession((server) => server.Account.Seat = 3))
		{
			EnterWvW();
			using FieldPlayTests.MapLogin login = EnterFort(session, out TowerAttackController fort);
			JoinRed(session);
			// The site object 902's shipped menu 62: building weapon 31 for 100 crystals.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 250));
			int asked = 0;
			bool full = true;
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_CREATE_WEAPON, (request) =>
			{
				asked = request.ReadInt();
				if (full)
				{
					full = false;
					return (output) => output.WriteInt((int)ServerApiResult.WVW_BUILD_WVW_LIMIT_OVER_ERROR);
				}
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteShort(20);
					output.WriteInt(31);
					output.WriteInt(60);
				};
			});
			PlaceObjectNpc(session, 902, 902);
			FieldSession.Visit("Cannon Site");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWBuildWeapon.WvWBuildWeaponMenu>() != null, 2000, 5));
			WvWBuildWeapon.WvWBuildWeaponMenu menu = Shown<WvWBuildWeapon.WvWBuildWeaponMenu>();
			UILabel cost = menu.transform.Find("selectedWeaponCostLabel").GetComponent<UILabel>();
			Assert.True(EngineLoop.StepUntil(() => cost.text == "250/100 C", 2000, 5));
			Assert.Equal("250", menu.transform.Find("possessionCrystalNumLabel").GetComponent<UILabel>().text);
			// It opens on the details; its Preview button shows the preview, its Details button the details.
			GameObject detail = menu.transform.Find("detailRoot").gameObject, preview = menu.transform.Find("previewRoot").gameObject;
			Assert.True(detail.activeSelf && !preview.activeSelf);
			FieldSession.Press("PreviewButton");
			Assert.True(EngineLoop.StepUntil(() => preview.activeSelf && !detail.activeSelf, 200, 5));
			FieldSession.Press("DetailButton");
			Assert.True(EngineLoop.StepUntil(() => detail.activeSelf && !preview.activeSelf, 200, 5));
			// A first build, refused as the site's build limit is reached, is told so; the site's NPC opens the menu again.
			FieldSession.Press("BuildButton");
			CharacterTests.Tap<YesNoWindowWithButton>("Button_OK");
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton", (notice) => Assert.Contains("No more weapons can be built here: the build limit has been reached.",
				Array.ConvertAll(notice.GetComponentsInChildren<UILabel>(), label => label.text)));
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWBuildWeapon.WvWBuildWeaponMenu>() == null && !SceneManager.invalidGamePlay && UIManager.MainUIVisible, 2000, 5));
			FieldSession.Visit("Cannon Site");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWBuildWeapon.WvWBuildWeaponMenu>() != null && Shown<WvWBuildWeapon.WvWBuildWeaponMenu>().transform.Find("selectedWeaponCostLabel").GetComponent<UILabel>().text == "250/100 C", 2000, 5));

			FieldSession.Press("BuildButton");
			// The question's notice button (its label "Details") shows the building's details, whose OK
			// asks again.
			CharacterTests.Tap<YesNoWindowWithButton>("SelectWindow1", (question) => Assert.Equal("Details",
				Array.Find(question.GetComponentsInChildren<UILabel>(), label => label.transform.parent.name == "SelectWindow1").text));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton", (notice) => Assert.Equal("About Building Weapons: Building a weapon at this site spends crystals."
				+ " Once it is built you board it, and it lasts only for a limited time.", string.Join(": ", Array.ConvertAll(notice.GetComponentsInChildren<UILabel>(), label => label.text))));
			// The question and its build, cancel and notice buttons read words.
			CharacterTests.Tap<YesNoWindowWithButton>("Button_OK", (question) =>
			{
				Assert.Equal("Build Weapon", Label(question, "m_TitleLabel"));
				Assert.Equal(new[] { "Build", "Cancel", "Details" }, Array.ConvertAll(new[] { "Button_OK", "Button_NG", "SelectWindow1" },
					button => Array.Find(question.GetComponentsInChildren<UILabel>(), label => label.transform.parent.name == button).text));
			});
			Assert.True(EngineLoop.StepUntil(() => asked == 62 && SceneManager.invalidGamePlay, 2000, 5));
			// The service ends: it gives play and the main UI back.
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay && UIManager.MainUIVisible, 2000, 5));
			PushWeapon(session);
			Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.boardingWeapon != null, 2000, 5));
			Assert.Same(SceneManager.mobManager.GetMobBySeatId((SeatNo)20), PlayerController.inst.boardingWeapon);
			Assert.Equal(31, PlayerController.inst.boardingWeapon.weaponInfo.id);
			Assert.False(SceneManager.invalidGamePlay);
			// The server's forced get-out takes the player off the weapon, which stands on,
			// giving the main menu back.
			session.Server.Push(PacketType.PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON, (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
			Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.boardingWeapon == null && UIManager.mainMenuActive, 2000, 5));
			Assert.NotNull(SceneManager.mobManager.GetMobBySeatId((SeatNo)20));
			UnityEngine.Object.Destroy(fort.gameObject);
			TowerAttackController.m_inst = null;
		}
	}

	/// <summary>
	/// Rankings: the PvP ranking NPC opens the ranking menu; its PvP button lists the
	/// week's ranking that the server gives, by points, with the player's own row; its choices, by
	/// class and a class, ask for that class's ranking; its GvG button lists the guilds' ranking.
	/// </summary>
	[Fact]
	public void PvpRankingNpcListsTheWeeksRanking()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, (output) =>
			{
				output.WriteShort(3);
				WriteRankingRow(output, 5, "Ben", 120, 2);
				WriteRankingRow(output, 1, "Aki", 300, 1);
				WriteRankingRow(output, 9, "Cho", 50, 3);
			});
			FieldSession.Visit("PvP Ranking Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<RankingMenuWindow>() != null, 2000, 5));
			// The menu's PvP button, found by its words, lists the PvP ranking.
			CharacterTests.TapWords<RankingMenuWindow>("PvP");
			Assert.True(EngineLoop.StepUntil(() => Shown<RankingWindow>() != null, 2000, 5));
			BarListManager list = Shown<RankingWindow>().transform.Find("m_ranking_list").GetComponent<BarListManager>();
			Assert.True(EngineLoop.StepUntil(() => list.meta_datas.Length == 3, 2000, 5));
			RankingBar.BarMetaData[] rows = Array.ConvertAll(list.meta_datas, data => (RankingBar.BarMetaData)data);
			Assert.Equal(new[] { "Aki", "Ben", "Cho" }, Array.ConvertAll(rows, row => row.name));
			Assert.Equal(new[] { 300, 120, 50 }, Array.ConvertAll(rows, row => row.score));
			// Its first two rows show their names and win points.
			BarBase[] shown = Array.FindAll(list.GetComponentsInChildren<BarBase>(), bar => bar.MetaData != null);
			Assert.Equal(new[] { "Aki", "Ben" }, new[] { Label(shown[0], "m_name_label"), Label(shown[1], "m_name_label") });
			Assert.Equal(new[] { "300 pt", "120 pt" }, new[] { Label(shown[0], "m_score_label"), Label(shown[1], "m_score_label") });
			var mine = (RankingBar.BarMetaData)Shown<RankingWindow>().transform.Find("m_my_ranking_bar").GetComponent<RankingBar>().MetaData;
			Assert.Equal(1, mine.ranking);
			Assert.Equal("Aki", mine.name);
			// The player's own bar shows its place, level and win points.
			RankingBar own = Shown<RankingWindow>().transform.Find("m_my_ranking_bar").GetComponent<RankingBar>();
			Assert.Equal(new[] { "1", "Lv.10", "300 pt" }, new[] { Label(own, "m_ranking_label"), Label(own, "m_level_label"), Label(own, "m_score_label") });
			Assert.True(SceneManager.invalidGamePlay);
			// Its search choice's button opens its choices; By Class, picked by its words, shows the class
			// choice, each class by its name; the Healer's, picked, asks the server for the class ranking of
			// the Healer (2), which the list's title names.
			var asked = new System.Collections.Generic.List<(int course, int feature)>();
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, (request) =>
			{
				int course = request.ReadByte();
				request.ReadInt();
				lock (asked)
				{
					asked.Add((course, request.ReadInt()));
				}
				return (output) => output.WriteShort(0);
			});
			RankingWindow ranking = Shown<RankingWindow>();
			Func<string, PullDownListButton> pullDown = button => Array.Find(ranking.GetComponentsInChildren<PullDownListButton>(), each => each.name == button);
			CharacterTests.Pick(pullDown("m_search_type_button"), "By Class");
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(ranking.GetComponentsInChildren<PullDownListButton>(), each => each.name == "m_job_type_button"), 2000, 5));
			CharacterTests.Pick(pullDown("m_job_type_button"), "Healer Class");
			Assert.True(EngineLoop.StepUntil(() => { lock (asked) return asked.Contains(((int)PvpTotalRankingCorse.Feature, 2)); }, 2000, 5));
			Assert.Equal("Healer Class Ranking", Label(ranking, "m_right_title_label"));
			// The player, not in the Healer's ranking, has its own bar out of the ranking; the empty list says
			// so in its words.
			Assert.True(EngineLoop.StepUntil(() => Label(own, "m_ranking_label") == "Unranked", 2000, 5));
			Assert.Equal("No one is ranked yet.", Array.Find(list.GetComponentsInChildren<UILabel>(), label => label.name == "m_none_bar_label")?.text);
			// Its Back gives the menu back, whose GvG button, found by its words, lists the guilds' ranking,
			// which its title names (the own bar then the guild's); Back, and the menu's Close closes it.
			CharacterTests.TapWords<RankingWindow>("Back");
			Assert.True(EngineLoop.StepUntil(() => Shown<RankingMenuWindow>() != null && ranking == null, 2000, 5));
			CharacterTests.TapWords<RankingMenuWindow>("GvG");
			Assert.True(EngineLoop.StepUntil(() => (ranking = Shown<RankingWindow>()) != null, 2000, 5));
			RankingBar guild = ranking.transform.Find("m_my_ranking_bar").GetComponent<RankingBar>();
			Assert.True(EngineLoop.StepUntil(() => guild.MetaData is RankingBar.BarMetaData row && row.ranking_type == 1, 2000, 5));
			Assert.Equal("GvG Ranking", Label(ranking, "m_right_title_label"));
			CharacterTests.TapWords<RankingWindow>("Back");
			Assert.True(EngineLoop.StepUntil(() => Shown<RankingMenuWindow>() != null && ranking == null, 2000, 5));
			CharacterTests.TapWords<RankingMenuWindow>("Close");
			Assert.True(EngineLoop.StepUntil(() => Shown<RankingMenuWindow>() == null, 2000, 5));
		}
	}

	// A row of the PvP total ranking as PvpTotalRankingResponsePacket reads it (job ID 1, level 10).
	static void WriteRankingRow(BinaryOutputStream output, int characterNo, string name, int points, int rank)
	{
		output.WriteInt(characterNo);
		output.WriteByte(1);
		output.WriteShort(10);
		output.WriteInt(points);
		output.WriteStdString(name, false);
		output.WriteInt(rank);
	}

	/// <summary>
	/// Rooms: the PvP room NPC opens the room window, whose search lists the rooms the
	/// server gives by their names (through CommonApi.PvpGetRoomList, not narrowed by rule), asking
	/// for the PvP rooms, or on a sport server (the international world, chosen on the channel
	/// select) for the sport rooms, its categories the sport ones; its Party category lists the party
	/// room alone. First the PvP transfer clerk's Go takes the player to the PvP reception.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PvpRoomNpcListsTheServersRooms(bool sport)
	{
		using (var session = new FieldSession(null, sport ? "International,Button" : null))
		{
			LogIn();
			// Each listed room's detail names its rule (the shipped rule 0), which must allow this machine's language.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, false, 0, 0, -1));
			PvpRoomMode asked = PvpRoomMode.League;
			int lists = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (request) =>
			{
				request.ReadByte();
				asked = (PvpRoomMode)request.ReadByte();
				lists++;
				return (output) =>
				{
					output.WriteLongLong(0);
					output.WriteShort(2);
					WriteRoomRow(output, 42, "duel");
					// (a party room, whose category the test chooses below)
					WriteRoomRow(output, 43, "brawl", 0, PvRuleElement.TeamType.PARTY);
				};
			});
			// The PvP transfer clerk tells that the move to the world is not available here, with Go and
			// Exit; Go moves the player to the PvP reception's entrance (the Meadow's), the field loaded anew.
			FieldSession.Visit("PvP Transfer Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoWindow>() is YesNoWindow transfer && new[] { "Information", "This is not available on this server.", "Go", "Exit" }
				.All(words => Array.Exists(transfer.GetComponentsInChildren<UILabel>(), label => label.text == words)), 2000, 5));
			CharacterTests.TapWords<YesNoWindow>("Go");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.LoadingWindow>() != null, 2000, 5));
			Assert.True(new FieldPlayTests.MapLogin(1).Entered());
			FieldSession.Visit("PvP Receptionist");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomSearchWindow>() != null, 2000, 5));
			PvRoomSearchWindow search = Shown<PvRoomSearchWindow>();
			PvRoomBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = Array.FindAll(search.GetComponentsInChildren<PvRoomBar>(), bar => bar.RoomID != 0)).Length == 2, 2000, 5));
			Assert.Equal(new long[] { 42, 43 }, Array.ConvertAll(bars, bar => bar.RoomID));
			// Each bar shows its room's name in the pack's text.
			Assert.Contains("Room name: duel", bars[0].Label.text);
			Assert.Contains("Room name: brawl", bars[1].Label.text);
			Assert.Equal(sport ? PvpRoomMode.Sport : PvpRoomMode.Pvp, asked);
			Assert.Equal(GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo), sport);
			UIPopupList category = search.GetComponentInChildren<UIPopupList>(true);
			Assert.Equal(sport ? new[] { "All", "Party", "Guild" } : new[] { "All", "Free battle", "Party", "Guild", "Team death match" }, category.items);
			// A tap on the category opens its list; a tap on its "Party" line chooses it, and the list
			// asked for again shows the party room alone.
			int asks = lists;
			Taps.Press(category.gameObject);
			Transform party = Array.Find(search.GetComponentsInChildren<UILabel>(), (label) => label.text == "Party" && label.GetComponent<Collider>() != null)?.transform;
			Assert.NotNull(party);
			Taps.Press(party.gameObject);
			Assert.True(EngineLoop.StepUntil(() => Array.FindAll(search.GetComponentsInChildren<PvRoomBar>(), bar => bar.RoomID != 0).Length == 1, 2000, 5));
			Assert.Equal(43, Array.Find(search.GetComponentsInChildren<PvRoomBar>(), bar => bar.RoomID != 0).RoomID);
			Assert.Equal(asks + 1, lists);
			Assert.Equal("Party", category.textLabel.text);
			Assert.True(SceneManager.invalidGamePlay);
		}
	}

	/// <summary>
	/// Room made: the room window's create button opens the create window, whose create
	/// button makes a room of the rule's map; the server lists the room made as the player's, and
	/// the start timer counts down its wait.
	/// </summary>
	[Fact]
	public void PvpRoomCreateWindowMakesTheRoomAndTimesItsStart()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			int map = 77;
			// The event room NPC's rooms are of its shop's rules (the receptionist's, 5): the shipped rule 0, on map 77.
			int madeOn = 0;
			string roomName = null;
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_MAKE_ROOM, (request) =>
			{
				madeOn = request.ReadInt();
				// The room's name follows its counts, comment, password, rule, mode, mission and limits.
				for (int i = 0; i < 3; i++)
				{
					request.ReadInt();
				}
				request.ReadStdString(true);
				request.ReadStdString();
				request.ReadInt();
				request.ReadInt();
				request.ReadByte();
				request.ReadInt();
				request.ReadInt();
				request.ReadInt();
				request.ReadInt();
				roomName = request.ReadStdString(true);
				// From now on the list gives the player's room (its uid first) and the room's row.
				session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) =>
				{
					output.WriteLongLong(42);
					output.WriteShort(1);
					WriteRoomRow(output, 42, "duel");
				});
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteByte((int)MapApiResult.Success);
				};
			});
			FieldSession.Visit("PvP Receptionist");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomSearchWindow>() != null, 2000, 5));
			EngineLoop.Step(5);
			// The record button shows the player's record (4 played, 3 won: a win rate of 75; 6 kills, 2
			// deaths); its close (its label "Close") gives the search back.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_COUNT_RESULT, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 4, 1, 3, 6, 2 })
				{
					output.WriteInt(value);
				}
			});
			FieldSession.Press(Module.gxo<string>(2339916135u));
			PvRoomCountResultWindow record = null;
			Assert.True(EngineLoop.StepUntil(() => (record = Shown<PvRoomCountResultWindow>()) != null && record.transform.Find("m_WinRateLabel").GetComponent<UILabel>().text == "75", 2000, 5));
			Assert.Equal("6 / 2 (75)", record.transform.Find("m_KDLabel").GetComponent<UILabel>().text);
			Assert.Equal("Close", record.transform.Find("button/m_CloseButtonLabel").GetComponent<UILabel>().text);
			CharacterTests.Tap<PvRoomCountResultWindow>("button");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomCountResultWindow>() == null && Shown<PvRoomSearchWindow>() != null, 2000, 5));
			EngineLoop.Step(5);
			// The create button, named after its art (the create window's back returns to the search).
			FieldSession.Press("2020_0913new_bt_siagari00(_waku)");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomCreateWindow>() != null, 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomCreateWindow>() == null && Shown<PvRoomSearchWindow>() != null, 2000, 5));
			EngineLoop.Step(5);
			// So does its back key, whose press the search doesn't take too.
			FieldSession.Press("2020_0913new_bt_siagari00(_waku)");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomCreateWindow>() != null, 2000, 5));
			EngineLoop.Step(5);
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomCreateWindow>() == null, 2000, 5));
			EngineLoop.Step(5);
			Assert.NotNull(Shown<PvRoomSearchWindow>());
			FieldSession.Press("2020_0913new_bt_siagari00(_waku)");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomCreateWindow>() != null, 2000, 5));
			// The settings' controls take their first choices as they start.
			EngineLoop.Step(2);
			FieldSession.Press("CreateRoomButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoWindow>() != null, 2000, 5));
			Assert.Equal(map, madeOn);
			// No name typed: the room takes the pack's default name with the player's.
			Assert.Equal(string.Format("{0}'s room", PlayerController.inst.fieldPlayer.playerName), roomName);
			TimesTheRoom(session);
			// The room-made question's Yes (its label "Yes") enters the room made: the room windows
			// close and the enter command names room 42.
			string entered = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				if (request.ReadStdString(false) == Module.gxp<string>(528262789u))
				{
					entered = request.ReadStdString(true);
				}
				return null;
			});
			CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK", (question) =>
				Assert.Equal("Yes", CharacterTests.Part(question, "gameMainUI/musicVolume/Button_OK").GetComponents<UILabel>()[0].text));
			Assert.True(EngineLoop.StepUntil(() => entered != null, 2000, 5));
			Assert.Equal("2100000042", entered);
			Assert.Null(Shown<PvRoomCreateWindow>());
		}
	}

	/// <summary>
	/// Room joined: a room listed by the room window's search opens, tapped, its detail
	/// window, whose join button reserves a place in that room; the start timer counts down its
	/// wait and the player is sent into the room. A room from level 50 on refuses the level-1 player;
	/// a locked guild battle room of eleven members lists them ten a page, turned by its page buttons,
	/// asks its password, and is not joined when the ask is cancelled or the password is wrong.
	/// </summary>
	[Theory]
	[InlineData(1)]
	[InlineData(50)]
	[InlineData(1, "key")]
	public void PvpRoomDetailWindowJoinsTheRoomTapped(int lowestLevel, string password = "")
	{
		using (var session = new FieldSession(InPartyAndGuild))
		{
			LogIn();
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) =>
			{
				if (password == string.Empty)
				{
					WriteRoom(output, false, 0, 0, -1, 77, true, lowestLevel);
					return;
				}
				WriteRoom(output, password, FieldVsRule.GvG, 42, 0, 0, 0, lowestLevel, 0, 0, false, -1, 77, true, PvpRoomMode.Pvp, PvRuleElement.TeamType.GUILD, (players) =>
				{
					players.WriteShort(11);
					for (int member = 1; member <= 11; member++)
					{
						WritePlayer(players, member, GameConstants.TeamType.RED, member == 1 ? "Aki" : "Member" + member);
					}
				}, 0, 0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) =>
			{
				output.WriteLongLong(0);
				output.WriteShort(1);
				WriteRoomRow(output, 42, "duel");
			});
			long reserved = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, (request) =>
			{
				reserved = request.ReadLongLong();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Visit("PvP Receptionist");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomSearchWindow>() != null, 2000, 5));
			PvRoomSearchWindow search = Shown<PvRoomSearchWindow>();
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(search.GetComponentsInChildren<PvRoomBar>(), bar => bar.RoomID == 42), 2000, 5));
			Taps.Press(Array.Find(search.GetComponentsInChildren<PvRoomBar>(), bar => bar.RoomID == 42).gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomDetailWindow>() != null, 2000, 5));
			PvRoomDetailWindow detail = Shown<PvRoomDetailWindow>();
			Assert.True(EngineLoop.StepUntil(() => detail.GetComponentsInChildren<PvRoomBar>().Length == (password == string.Empty ? 1 : 10), 2000, 5));
			Assert.StartsWith("Aki", detail.GetComponentsInChildren<PvRoomBar>()[0].Label.text);

			if (lowestLevel > 1)
			{
				Taps.Press("JoinButton");
				Assert.False(EngineLoop.StepUntil(() => Shown<YesNoWindow>() != null, 200, 5));
				Assert.Equal(0L, reserved);
				// The room may be watched (its watch button shown); the detail's back returns to the search.
				Assert.Equal("Watch", detail.transform.Find("FieldInButton/m_FieldInButtonLabel").GetComponent<UILabel>().text);
				Assert.True(detail.transform.Find("FieldInButton").gameObject.activeSelf);
				Assert.Equal("Back", detail.transform.Find("CancelButton/m_CancelButtonLabel").GetComponent<UILabel>().text);
				FieldSession.Press("CancelButton");
				Assert.True(EngineLoop.StepUntil(() => Shown<PvRoomDetailWindow>() == null && Shown<PvRoomSearchWindow>() == search, 2000, 5));
				return;
			}
			if (password != string.Empty)
			{
				// The next page shows the eleventh member, the back page the first ten again.
				FieldSession.Press("NextButton");
				Assert.True(EngineLoop.StepUntil(() => detail.GetComponentsInChildren<PvRoomBar>().Length == 1 && detail.GetComponentsInChildren<PvRoomBar>()[0].Label.text.StartsWith("Member11"), 2000, 5));
				FieldSession.Press("BackPageButton");
				Assert.True(EngineLoop.StepUntil(() => detail.GetComponentsInChildren<PvRoomBar>().Length == 10, 2000, 5));
				// The join asks the password (its OK and cancel labelled); cancelled, nothing is reserved;
				// answered with nothing typed, the wrong password is told (under the room entry's title) and nothing
				// is reserved.
				FieldSession.Press("JoinButton");
				PvRoomPassInputWindow ask = null;
				Assert.True(EngineLoop.StepUntil(() => (ask = Shown<PvRoomPassInputWindow>()) != null, 2000, 5));
				EngineLoop.Step(2);
				Assert.Equal(new[] { "OK", "Cancel" }, new[] { "OKButton/m_OKButtonLabel", "CancelButton/m_CancelButtonLabel" }.Select(path => ask.transform.Find(path).GetComponent<UILabel>().text).ToArray());
				// (The room window keeps a hidden input of its own: the one pressed is the one shown.)
				Taps.Press(CharacterTests.Part(ask, "CancelButton"));
				Assert.True(EngineLoop.StepUntil(() => ask == null && Shown<PvRoomDetailWindow>() == detail, 2000, 5));
				EngineLoop.Step(2);
				FieldSession.Press("JoinButton");
				Assert.True(EngineLoop.StepUntil(() => (ask = Shown<PvRoomPassInputWindow>()) != null, 2000, 5));
				EngineLoop.Step(2);
				Taps.Press(CharacterTests.Part(ask, "OKButton"));
				Assert.True(EngineLoop.StepUntil(() => Shown<OKWindow>() != null, 2000, 5));
				string[] told = Array.ConvertAll(Shown<OKWindow>().GetComponentsInChildren<UILabel>(), label => label.text);
				Assert.Contains("Room Entry", told);
				Assert.Contains("The password is wrong.", told);
				Assert.Equal(0L, reserved);
				return;
			}
			FieldSession.Press("JoinButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoWindow>() != null, 2000, 5));
			Assert.Equal(42L, reserved);
			TimesTheRoom(session);
		}
	}

	// The server's player in a party (led by the player, Ren with it) and in the guild Knights (9),
	// as a room's join asks: the party info and the guild info.
	static void InPartyAndGuild(GameServer.Server server)
	{
		server.Answer(PacketType.PACKET_TYPE_PARTY_INFO, (output) =>
		{
			output.WriteInt(1);
			output.WriteInt(1);
			output.WriteByte(2);
			foreach (var member in new[] { (1, "Aki"), (71, "Ren") })
			{
				output.WriteInt(member.Item1);
				output.WriteByte(member.Item1 == 1 ? 0 : 1);
				output.WriteStdString(member.Item2, false);
				output.WriteInt(1);
				output.WriteInt(10);
				output.WriteByte(100);
				output.WriteByte(100);
			}
		});
		server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (output) =>
		{
			output.WriteBool(true);
			output.WriteInt(9);
			output.WriteStdString("Knights", false);
			output.WriteShort(3);
			output.WriteInt(0);
			output.WriteInt(1);
			output.WriteStdString("Welcome", true);
			output.WriteByte(0);
			output.WriteBool(false);
			output.WriteBool(false);
			output.WriteLongLong(0);
		});
	}

	// The start timer of the room made or joined (42, whose wait the list gives as 30 seconds):
	// its warning that 30 seconds or less are left shows at once, and within its 10-second
	// adjustment it asks the server for that room's wait.
	static void TimesTheRoom(FieldSession session)
	{
		var asked = new System.Collections.Generic.List<long>();
		session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (request) =>
		{
			lock (asked)
			{
				asked.Add(request.ReadLongLong());
			}
			return (output) => WriteRoom(output, false, 0, 0, -1, 77, true);
		});
		Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<Text>(), text => text.text == "The match starts in 30 seconds."), 200, 5));
		float frame = EngineLoop.FixedFrameTime;
		EngineLoop.FixedFrameTime = 0.1f;
		Assert.True(EngineLoop.StepUntil(() => { lock (asked) return asked.Count > 0; }, 150, 1));
		EngineLoop.FixedFrameTime = frame;
		lock (asked)
		{
			Assert.All(asked, room => Assert.Equal(42L, room));
		}
	}

	// A room of the list as PvpListRoomResponsePacket reads it: a free battle (the PvP search's first
	// category lists those) for two on map 7, of that mission and team type, with that comment.
	static void WriteRoomRow(BinaryOutputStream output, long uid, string name, int mission = 0, PvRuleElement.TeamType team = PvRuleElement.TeamType.FREE, string comment = "")
	{
		output.WriteLongLong(uid);
		output.WriteShort((short)FieldVsRule.FreeBattle);
		output.WriteInt(0);
		output.WriteInt(300);
		output.WriteInt(1);
		output.WriteInt(30);
		output.WriteInt(2);
		output.WriteInt(7);
		output.WriteStdString(comment, false);
		output.WriteBool(false);
		output.WriteInt(1);
		output.WriteInt(mission);
		output.WriteInt(30);
		output.WriteInt(2);
		output.WriteInt(1);
		output.WriteBool(false);
		output.WriteByte((int)team);
		output.WriteBool(false);
		output.WriteStdString(name, false);
		output.WriteInt(0);
	}

	/// <summary>
	/// League: the league NPC opens the league menu, which shows the player's standing
	/// that the server gives: the rank points, the total ranking's place and the ranked matches'
	/// record with its win rate; its reward window lists the shipped reward bands of the ranking chosen,
	/// and its ranking the league's, with the player's own standing.
	/// </summary>
	[Fact]
	public void LeagueNpcShowsThePlayersStanding()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			int stamina = 3;
			session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_INIT, (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
			session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_GET_STATUS, (output) =>
			{
				// Stamina 3, recovery 90 s, month points, rank 2, week points, no rewards received,
				// rank points 1500, total place 12, class place 4, no tickets used.
				foreach (int value in new[] { stamina, 90, 0, 2, 0 })
				{
					output.WriteInt(value);
				}
				output.WriteShort(0);
				foreach (int value in new[] { 1500, 12, 4, 0 })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_GET_RESULT, (output) =>
			{
				output.WriteInt(0);
				output.WriteShort(0);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteInt(0);
				// Ranked matches: 3 played, 2 won, 1 lost; this season the same.
				foreach (int value in new[] { 3, 2, 1, 0, 3, 2, 1, 0 })
				{
					output.WriteInt(value);
				}
			});
			FieldSession.Visit("League Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<LeagueMenuWindow>() != null, 2000, 5));
			LeagueMenuWindow league = Shown<LeagueMenuWindow>();
			UILabel rankPoints = league.transform.Find("m_rankPointLabel").GetComponent<UILabel>();
			Assert.True(EngineLoop.StepUntil(() => rankPoints.text == "1500 rank points", 2000, 5));
			Assert.Equal("12", league.transform.Find("m_toralRankingRankLabel").GetComponent<UILabel>().text);
			Assert.StartsWith("Record\n\nRanked matches:\n\nRecord: 2 won, 1 lost, 0 drawn\nWin rate: 66%\n\n\nThis season:\n\nRecord: 2 won, 1 lost, 0 drawn\nWin rate: 66%",
				league.transform.Find("m_resultInfoLabel").GetComponent<UILabel>().text);
			Assert.True(SceneManager.invalidGamePlay);
			// Its reward button (its label "Rewards") opens the reward window in its place, whose close gives
			// the menu back; its close button closes it.
			Assert.Equal("Rewards", league.transform.Find("RewardButton/m_rewardButtonLabel").GetComponent<UILabel>().text);
			// (It takes taps once its start is done, a frame after the standing shows.)
			EngineLoop.Step(2);
			CharacterTests.Tap<LeagueMenuWindow>("RewardButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<LeagueRewardWindow>() != null && Shown<LeagueMenuWindow>() == null, 2000, 5));
			// It lists the total ranking's shipped reward bands, each with its ranks (5 Potions for the first, 2 for the second to the
			// tenth); its choice's button opens the choices, and the class ranking's, picked by its words, lists
			// that ranking's bands (3 Potions for the first, 1 for the second to the tenth).
			LeagueRewardWindow rewards = Shown<LeagueRewardWindow>();
			Func<string[]> bands = () => Array.ConvertAll(rewards.GetComponentsInChildren<LeagueRewardBar>(), bar => Label(bar, "m_pointLabel") + ": " + Label(bar, "m_itemLabel"));
			Assert.True(EngineLoop.StepUntil(() => bands().Length == 2, 2000, 5));
			// Above them, the player's rank points and what the bands are.
			Assert.Equal(new[] { "1500 rank points", "Rewards by your final ranking" }, new[] { Label(rewards, "m_leagueStatusPointLabel"), Label(rewards, "m_rewardDetailLabel") });
			Assert.Equal(new[] { "Rank 1: Potion x5", "Ranks 2 to 10: Potion x2" }, bands());
			CharacterTests.Pick(rewards.GetComponentsInChildren<PullDownListButton>()[0], "Class Ranking");
			Assert.True(EngineLoop.StepUntil(() => bands().Length == 2 && bands()[0] == "Rank 1: Potion x3", 2000, 5));
			Assert.Equal(new[] { "Rank 1: Potion x3", "Ranks 2 to 10: Potion" }, bands());
			CharacterTests.Tap<LeagueRewardWindow>("close");
			Assert.True(EngineLoop.StepUntil(() => Shown<LeagueRewardWindow>() == null && Shown<LeagueMenuWindow>() == league, 2000, 5));
			// Its ranking button lists the league's overall ranking in its place, which its title names; the
			// player, not in the list the server gives (Ben, character 5, first with 1800 rank points), has its
			// own bar of the standing: place 12 and 1500 rank points. A tap on Ben's row leaves the ranking
			// shown; its Back gives the menu back.
			session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_PVP_RANKING, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1800);
				output.WriteInt(5);
				output.WriteByte(1);
				output.WriteShort(10);
				output.WriteStdString("Ben", false);
				output.WriteInt(1);
			});
			EngineLoop.Step(2);
			CharacterTests.Tap<LeagueMenuWindow>("RankingButton");
			RankingWindow ranking = null;
			Assert.True(EngineLoop.StepUntil(() => (ranking = Shown<RankingWindow>()) != null && Shown<LeagueMenuWindow>() == null, 2000, 5));
			RankingBar own = ranking.transform.Find("m_my_ranking_bar").GetComponent<RankingBar>();
			Assert.True(EngineLoop.StepUntil(() => own.MetaData is RankingBar.BarMetaData row && row.ranking_type == 2, 2000, 5));
			Assert.Equal("Overall League Ranking", Label(ranking, "m_right_title_label"));
			Assert.Equal(new[] { "12", "1500 pt" }, new[] { Label(own, "m_ranking_label"), Label(own, "m_score_label") });
			BarBase ben = null;
			Assert.True(EngineLoop.StepUntil(() => (ben = Array.Find(ranking.GetComponentsInChildren<BarBase>(), bar => bar.MetaData is RankingBar.BarMetaData row && row.name == "Ben")) != null, 2000, 5));
			Taps.Press(ben.gameObject);
			EngineLoop.Step(5);
			Assert.Same(ranking, Shown<RankingWindow>());
			CharacterTests.TapWords<RankingWindow>("Back");
			Assert.True(EngineLoop.StepUntil(() => ranking == null && Shown<LeagueMenuWindow>() == league, 2000, 5));
			// Its ranked match button enters the ranked match (its rule sent) and shows the matching
			// dialog, whose cancel (its label "Cancel the entry") withdraws the entry and closes it.
			int rule = -1;
			int cancels = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_ENTRY_START, (request) =>
			{
				rule = request.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(60);
				};
			});
			session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_ENTRY_CANCEL, (request) =>
			{
				cancels++;
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			CharacterTests.Tap<LeagueMenuWindow>("RankMatchButton");
			LeagueMatchDialog match = null;
			Assert.True(EngineLoop.StepUntil(() => (match = Shown<LeagueMatchDialog>()) != null, 2000, 5));
			Assert.Equal((int)LeagueUtil.EntryRule.RankMatch, rule);
			Assert.Equal("Cancel the entry", match.transform.Find("m_button/m_ButtonLabel").GetComponent<UILabel>().text);
			CharacterTests.Tap<LeagueMatchDialog>("m_button");
			Assert.True(EngineLoop.StepUntil(() => match == null && cancels == 1, 2000, 5));
			// Its stamina recovery button, no ticket used, offers the shop's league stamina item, unpaid,
			// and the menu is back.
			EngineLoop.Step(2);
			CharacterTests.Tap<LeagueMenuWindow>("StaminaRecoverButton");
			ShopBuyEndsUnpaid("League Ticket");
			Assert.True(EngineLoop.StepUntil(() => Shown<LeagueMenuWindow>() == league, 2000, 5));
			EngineLoop.Step(2);
			CharacterTests.Tap<LeagueMenuWindow>("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => league == null && UIManager.MainUIVisible, 2000, 5));
			// With its stamina spent, its stamina recovery button still offers the shop's item.
			stamina = 0;
			FieldSession.Visit("League Clerk");
			Assert.True(EngineLoop.StepUntil(() => (league = Shown<LeagueMenuWindow>()) != null && Label(league, "m_rankPointLabel") == "1500 rank points", 2000, 5));
			EngineLoop.Step(2);
			CharacterTests.Tap<LeagueMenuWindow>("StaminaRecoverButton");
			ShopBuyEndsUnpaid("League Ticket");
		}
	}

	/// <summary>
	/// Total-point ranking: the total-point ranking NPC opens the event's main menu on
	/// the event the server's status names, with its title and period and the player's rank and
	/// total points from that status.
	/// Its ranking, ranking and point rewards and room list leave by their Back, and it leaves by its Close.
	/// Its room making, with no stamina left, offers the shop's stamina item, unpaid; the room
	/// making window leaves by its Back and by the back key, and with stamina tells of the room made.
	/// In the room, its way out asks in words and leads back to the field entered before; the run's finish
	/// shows its result window, no connecting notice left over it, whose Close leads back too.
	/// </summary>
	[Fact]
	public void TotalPointRankingNpcShowsTheEventAndThePlayersPoints()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			// The shipped events: 3 (Spring, over) and 4 (Harvest, running).
			// Stamina 0 of 5, event 4, 1200 points, rank 7.
			session.Server.Answer(PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_GET_STATUS, (output) =>
			{
				foreach (int value in new[] { 0, 5, 4, 1200, 7 })
				{
					output.WriteInt(value);
				}
			});
			FieldSession.Visit("Point Ranking Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingMainMenu>() != null, 2000, 5));
			Transform menu = Shown<TotalPointRankingMainMenu>().transform;
			Assert.Equal("Harvest", menu.Find("m_titleLabel").GetComponent<UILabel>().text);
			Assert.Equal("Rank 7", menu.Find("m_rankLabel").GetComponent<UILabel>().text);
			Assert.Equal("1200 pt", menu.Find("m_totaPointLabel").GetComponent<UILabel>().text);
			Assert.Equal("2020年01月01日 to 2099年12月31日", menu.Find("m_dateLabel").GetComponent<UILabel>().text);
			Assert.True(SceneManager.invalidGamePlay);
			// Its Ranking opens the event's ranking, which asks the server for the top ranking, its own rank
			// tab for the player's and its top tab for the top again, and whose Back gives the menu back, as
			// do the ranking and point rewards' and the room list's Back; its Close leaves it, play free, and
			// the clerk opens it again.
			string asked = "";
			foreach (PacketType type in new[] { PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RANKING, PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_MY_RANKING_DATA })
			{
				session.Server.Answer(type, (request) =>
				{
					asked += type == PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RANKING ? "top " : "mine ";
					return (output) => output.WriteInt(0);
				});
			}
			EngineLoop.Step(2);
			FieldSession.Press("m_rankingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingWindow>() != null && asked == "top " && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_myRankingButton");
			Assert.True(EngineLoop.StepUntil(() => asked == "top mine " && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_topRankingButton");
			Assert.True(EngineLoop.StepUntil(() => asked == "top mine top " && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_returnButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingWindow>() == null && Shown<TotalPointRankingMainMenu>() != null, 2000, 5));
			foreach (string rewards in new[] { "m_rankingRewardButton", "m_totalPointRewardButton" })
			{
				FieldSession.Press(rewards);
				Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingRewardWindow>() != null, 2000, 5));
				// listing the event's shipped rewards: two rank tiers; three point rewards, of which
				// the 500 and 1000 pt ones are got with 1200 pt
				EngineLoop.Step(2);
				Assert.Equal(rewards == "m_rankingRewardButton" ? new[] { false, false } : new[] { true, true, false },
					Array.ConvertAll(Shown<TotalPointRankingRewardWindow>().GetComponentsInChildren<TotalPointRankingRewardBar>(), bar => bar.m_isGet));
				// each reads its ranks or points and its shipped rewards: coins and Potions
				Assert.Equal(rewards == "m_rankingRewardButton" ? new[] { "Rank 1: Shop Coins x500 Potion x5", "Ranks 2 to 10: Shop Coins x100 Potion x2" }
					: new[] { "500 pt: Potion x1", "1000 pt: Potion x2", "2000 pt: Potion x3" },
					Array.ConvertAll(Shown<TotalPointRankingRewardWindow>().GetComponentsInChildren<TotalPointRankingRewardBar>(), bar => Label(bar, "m_descLabel")));
				FieldSession.Press("m_returnButton");
				Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingRewardWindow>() == null && Shown<TotalPointRankingMainMenu>() != null, 2000, 5));
			}
			FieldSession.Press("m_makeRoomButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingSelectDungeon>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_returnButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingSelectDungeon>() == null && Shown<TotalPointRankingMainMenu>() != null, 2000, 5));
			FieldSession.Press("m_closeButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingMainMenu>() == null && !SceneManager.invalidGamePlay, 2000, 5));
			FieldSession.Visit("Point Ranking Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingMainMenu>() != null, 2000, 5));
			// Its room making button lists the event's rooms (the shipped room of event 4); the room's
			// making, no stamina left, tells so, and its stamina recovery, no recovery item held, tells
			// so and offers the shop's event stamina item, unpaid, and the room making window is back.
			EngineLoop.Step(2);
			FieldSession.Press("m_makeRoomButton");
			BarBase room = null;
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingSelectDungeon>() != null && !ConnectingDialogBase.IsExist
				&& (room = Array.Find(Shown<TotalPointRankingSelectDungeon>().GetComponentsInChildren<BarBase>(), bar => bar.MetaData != null)) != null, 2000, 5));
			Taps.Press(room.gameObject);
			TotalPointRankingMakeRoom make = null;
			Assert.True(EngineLoop.StepUntil(() => (make = Shown<TotalPointRankingMakeRoom>()) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_createButton");
			foreach (string notice in new[] { "You have no stamina left.", "You hold no item that recovers the event's stamina. The shop sells them." })
			{
				Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec shown && !ConnectingDialogBase.IsExist
					&& Array.Exists(shown.GetComponentsInChildren<UILabel>(), label => label.text == notice), 2000, 5));
				FieldSession.Press("ComfirmationButton");
			}
			// (The status that the window then reloads gives 1 stamina, as the server's recovery over time.)
			int reloads = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_GET_STATUS, (request) =>
			{
				reloads++;
				return (output) =>
				{
					foreach (int value in new[] { 1, 5, 4, 1200, 7 })
					{
						output.WriteInt(value);
					}
				};
			});
			ShopBuyEndsUnpaid("Event Stamina Drink");
			Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingMakeRoom>() == make && reloads == 1 && !ConnectingDialogBase.IsExist, 2000, 5));
			// The back key leaves the room making window, and so does its Back: the room list is back.
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => make == null && Shown<TotalPointRankingSelectDungeon>() != null, 2000, 5));
			Taps.Press(room.gameObject);
			Assert.True(EngineLoop.StepUntil(() => (make = Shown<TotalPointRankingMakeRoom>()) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_returnButton");
			Assert.True(EngineLoop.StepUntil(() => make == null && Shown<TotalPointRankingSelectDungeon>() != null, 2000, 5));
			// With stamina, the making tells that the room is made; its OK closes the notice and the window.
			Taps.Press(room.gameObject);
			Assert.True(EngineLoop.StepUntil(() => (make = Shown<TotalPointRankingMakeRoom>()) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("m_createButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OKWindow>() is OKWindow made && Label(made, "Label") == "The room has been made.", 2000, 5));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OKWindow>() == null && make == null, 2000, 5));
			// The server moves the player into the room made (the event's room 1, under way): its way out
			// asks in words, and its Yes leads back to the field entered before (1).
			using (EnterField(session, 77, (output) => WriteRoom(output, 42, 1, 0, 0, 1, 0, false, -1, 7, false, PvpRoomMode.TotalPointRanking, PvRuleElement.TeamType.FREE, WritePlayers, 0)))
			{
				TotalPointRankingController controller = TotalPointRankingController.Inst;
				LeaveAsks("Back to the Top?", "Going back ends your run there.");
				RoomLeft(session);
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				UnityEngine.Object.Destroy(controller.gameObject);
			}
			// Entered again, the run's finish shows the result window with no connecting notice left
			// over it, and its Close leads back to the field entered before.
			using (EnterField(session, 77, (output) => WriteRoom(output, 42, 1, 0, 0, 1, 0, false, -1, 7, false, PvpRoomMode.TotalPointRanking, PvRuleElement.TeamType.FREE, WritePlayers, 0)))
			{
				TotalPointRankingController controller = TotalPointRankingController.Inst;
				session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Finish));
				Assert.True(EngineLoop.StepUntil(() => Shown<TotalPointRankingResultWindow>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
				RoomLeft(session);
				FieldSession.Press("m_closeButton");
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// My tower: the server's tower notice makes the tower's play manager on the map and
	/// floor it names; at the tower's portal, which the server's notice spawns where the player
	/// stands, the manager asks and on yes asks the server for the next floor.
	/// </summary>
	[Fact]
	public void MyTowerPortalAsksTheServerForTheNextFloor()
	{
		using (var session = new FieldSession())
		try
		{
			LogIn();
			session.Server.Push(PacketType.PACKET_TYPE_MYTOWER_INFO, (output) =>
			{
				output.WriteStdString("tower_a", false);
				output.WriteInt(2);
			});
			Assert.True(EngineLoop.StepUntil(() => MyTowerPlayingManager.inst != null, 2000, 5));
			Assert.Equal("tower_a", MyTowerPlayingManager.inst.mapName);
			Assert.Equal(2, MyTowerPlayingManager.inst.floorNo);

			int reply = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYTOWER_REPLY, (request) =>
			{
				reply = request.ReadByte();
				return (output) => { };
			});
			Vector3 at = PlayerController.inst.transform.position;
			session.Server.Push(PacketType.PACKET_TYPE_PORTAL_SPAWN, (output) =>
			{
				output.WriteJavaFloat(at.x);
				output.WriteJavaFloat(at.y);
				output.WriteJavaFloat(at.z);
			});
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => reply == (int)MyTowerReplyRequestPacket.ReplyCode.NextMap, 2000, 5));
		}
		finally
		{
			MyTowerPlayingManager.DestroyMyTowerPlayingManager();
		}
	}

	/// <summary>
	/// Technical battle: the technical battle NPC opens the room select menu, which lists
	/// the technical battle rooms the server gives whose course is a multi one (the table's) and
	/// whose limits fit the player; a room's detail refuses the join of a started room and joins a
	/// waiting one.
	/// </summary>
	[Fact]
	public void TechBattleNpcListsTheServersRooms()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			// The rooms are of the shipped multi-player rush (0).
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, false, 0, 0, -1));
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (request) =>
			{
				request.ReadByte();
				bool technical = (PvpRoomMode)request.ReadByte() == PvpRoomMode.TechnicalBattle;
				return (output) =>
				{
					output.WriteLongLong(0);
					output.WriteShort(technical ? 2 : 0);
					if (technical)
					{
						WriteRoomRow(output, 42, "rush");
						WriteRoomRow(output, 43, "boss");
					}
				};
			});
			FieldSession.Visit("Technical Battle Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomSelectMenu>() != null, 2000, 5));
			TechBattleRoomBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = Array.FindAll(Shown<TechBattleRoomSelectMenu>().GetComponentsInChildren<TechBattleRoomBar>(), bar => bar.RoomInfo.HasValue)).Length == 2, 2000, 5));
			Assert.Equal(new long[] { 42, 43 }, Array.ConvertAll(bars, bar => bar.RoomInfo.Value.room_uid));
			Assert.True(SceneManager.invalidGamePlay);

			// A room's detail (43 started, 42 waiting 30 seconds; for powers up to 1000; its member the
			// Fighter Aki) shows its power range and its member by name, level and job; its join button
			// asks for the room again: the started one is refused, the waiting one, confirmed, is reserved.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (request) =>
			{
				long uid = request.ReadLongLong();
				return (output) => WriteRoom(output, uid, 0, 0, uid == 42 ? 30 : 0, 1, 1000, false, -1, 7, false, PvpRoomMode.TechnicalBattle, PvRuleElement.TeamType.FREE, (players) =>
				{
					players.WriteShort(1);
					WritePlayer(players, 1, GameConstants.TeamType.RED, "Aki", 1);
				}, 0, 0);
			});
			long reserved = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, (request) =>
			{
				reserved = request.ReadLongLong();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			foreach (long room in new long[] { 43, 42 })
			{
				Taps.Press(Array.Find(Shown<TechBattleRoomSelectMenu>().GetComponentsInChildren<TechBattleRoomBar>(), bar => bar.RoomInfo?.room_uid == room).gameObject);
				Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomDetailMenu>() != null && Label(Shown<TechBattleRoomDetailMenu>(), "recruteConditionLabel") == "Power 0 to 1000", 2000, 5));
				Assert.Contains(Shown<TechBattleRoomDetailMenu>().GetComponentsInChildren<UILabel>(), label => label.name == "CategoryLabel" && label.text == "Aki Lv.10 FTR");
				FieldSession.Press("JoinButton");
				if (room == 43)
				{
					Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null
						&& Array.Exists(Shown<OkWindowExec>().GetComponentsInChildren<UILabel>(), label => label.text == "The room could not be entered."), 2000, 5));
					FieldSession.Press("ComfirmationButton");
					Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomDetailMenu>() == null && Shown<TechBattleRoomSelectMenu>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
					Assert.Equal(0L, reserved);
					// The reloaded menu lists each room once.
					Assert.Equal(new long[] { 42, 43 }, Array.ConvertAll(Array.FindAll(Shown<TechBattleRoomSelectMenu>().GetComponentsInChildren<TechBattleRoomBar>(), bar => bar.RoomInfo.HasValue), bar => bar.RoomInfo.Value.room_uid));
				}
			}
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() != null
				&& Array.Exists(Shown<YesNoExec>().GetComponentsInChildren<UILabel>(), label => label.text == "Enter this room?"), 2000, 5));
			FieldSession.Press("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => reserved == 42, 2000, 5));
		}
	}

	/// <summary>
	/// Technical battle room made: the room select menu's create button lists the
	/// course's battles; the chosen one's setting menu (its back returns to the list) makes the room
	/// and, on OK, enters it, and then closes, which shows the list again; the list's back closes it.
	/// </summary>
	[Fact]
	public void TechBattleSettingMenuClosesOnceTheRoomIsMade()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			// The shipped single-player rush "Trial" (5), held all along.
			FieldSession.Visit("Technical Battle Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomSelectMenu>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			// The create button (named Return, as its click names it), the battle's bar, the create button.
			FieldSession.Press("Return");
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomCreateBar>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			TechBattleRoomCreateMenu list = Shown<TechBattleRoomCreateMenu>();
			// The setting menu's back returns to the list; the bar tapped again opens it.
			Taps.Press(Shown<TechBattleRoomCreateBar>().gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomCreateSettingMenu>() != null, 2000, 5));
			TechBattleRoomCreateSettingMenu settings = Shown<TechBattleRoomCreateSettingMenu>();
			Assert.Equal("Back", settings.transform.Find("BackButton/backButtonLabel").GetComponent<UILabel>().text);
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => settings == null && list.gameObject.activeSelf, 2000, 5));
			Taps.Press(Shown<TechBattleRoomCreateBar>().gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomCreateSettingMenu>() != null, 2000, 5));
			settings = Shown<TechBattleRoomCreateSettingMenu>();
			FieldSession.Press(GameConstants.WINDOW_COMPONENT_SUB_BUTTON);
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => settings == null, 2000, 5));
			Assert.True(list.gameObject.activeSelf);
			Assert.True(SceneManager.invalidGamePlay);
			// The list shows its course and rule on their buttons; its back closes it.
			Func<string, string> label = (name) => list.transform.Find(name).GetComponent<UILabel>().text;
			Assert.Equal(new[] { "Single", "Rush", "Back" }, new[] { label("CourseChangeButton/m_CourseButtonLabel"), label("RuleChangeButton/m_TypeButtonLabel"), label("BackButton/m_BackButtonLabel") });
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => list == null && Shown<TechBattleRoomSelectMenu>() != null, 2000, 5));
			// Its dungeon point recovery button, with no recovery item held, tells so, and closed, offers
			// the shop's dungeon point item (the Potion), unpaid, and the menu is back.
			TechBattleRoomSelectMenu menu = Shown<TechBattleRoomSelectMenu>();
			FieldSession.Press("DecreDPRepair");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec notice && Shown<TechBattleRoomSelectMenu>() == null
				&& Array.Exists(notice.GetComponentsInChildren<UILabel>(), label => label.text == "You hold no item that recovers DP. The shop sells them."), 2000, 5));
			FieldSession.Press("ComfirmationButton");
			ShopBuyEndsUnpaid("Potion");
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleRoomSelectMenu>() == menu, 2000, 5));
		}
	}

	/// <summary>
	/// Inspection ranking: the inspection ranking NPC opens the ranking window, which
	/// lists the ranked players the server gives (up to the first one with no rank) and the
	/// player's own place and inspection.
	/// </summary>
	[Fact]
	public void InspectionRankingNpcListsTheRankedPlayers()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			session.Server.Answer(PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER, (output) =>
			{
				output.WriteLongLong(3);
				foreach (var (no, rank, name, inspection) in new[] { (5, 1, "Mira", 9000), (9, 2, "Oren", 7000), (11, 0, "Nobody", 100) })
				{
					output.WriteInt(no);
					output.WriteInt(rank);
					output.WriteStdString(name, false);
					output.WriteInt(inspection);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_MY_RANK, (output) =>
			{
				output.WriteInt(4);
				output.WriteStdString("Aki", false);
				output.WriteInt(3000);
			});
			FieldSession.Visit("Inspection Ranking Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<InspectionRanking.InspectionRankingWindow>() != null, 2000, 5));
			InspectionRanking.InspectionRankingWindow window = Shown<InspectionRanking.InspectionRankingWindow>();
			Transform mine = window.transform.Find("m_my_ranking_bar");
			// The list's bars (BarListManager's) carry the rows the window made of the server's.
			BarListManager list = window.GetComponentInChildren<BarListManager>();
			Assert.True(EngineLoop.StepUntil(() => list.bar_list.Count > 0 && mine.Find("m_inspection_label").GetComponent<UILabel>().text == "3000", 2000, 5));
			var rows = list.bar_list.ConvertAll(bar => (InspectionRanking.InspectionRankingBar.InspectionBarMetaData)bar.MetaData);
			Assert.Equal(new[] { "Mira", "Oren" }, rows.ConvertAll(row => row.name).ToArray());
			Assert.Equal(new[] { 9000, 7000 }, rows.ConvertAll(row => row.inspection).ToArray());
			Assert.Equal("4", mine.Find("m_ranking_label").GetComponent<UILabel>().text);
			Assert.True(SceneManager.invalidGamePlay);
		}
	}

	/// <summary>
	/// ASF guild battle: the field-in reply of a field where the guild battle is held
	/// makes its controller, whose timer's button opens the result window: the alliances the
	/// server ranks, the first one's guilds open.
	/// </summary>
	[Fact]
	public void AsfGuildBattleFieldShowsTheResult()
	{
		using (var session = FieldPlayTests.Field())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_MOBFIELD_IN, (output) => WriteFieldIn(output, session.Server.Port, 78, false, true));
			// The player's alliance (led by Wolves) ranks 2nd; Knights' alliance, with Hawks, 1st.
			session.Server.Answer(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT, (output) =>
			{
				output.WriteInt(2);
				output.WriteInt(4);
				output.WriteInt(9);
				output.WriteStdString("Wolves", false);
				output.WriteShort(2);
				foreach (var (rank, no, leader, kills, guild) in new[] { (1, 5, "Knights", 7, "Hawks"), (2, 9, "Wolves", 4, "Wolves") })
				{
					output.WriteInt(rank);
					output.WriteInt(no);
					output.WriteStdString(leader, false);
					output.WriteInt(kills);
					output.WriteByte(1);
					output.WriteInt(no + 1);
					output.WriteStdString(guild, false);
					output.WriteInt(kills);
				}
			});
			using (EnterField(session, 78))
			{
				AsfGuildBattle.EventController controller = UnityEngine.Object.FindObjectOfType<AsfGuildBattle.EventController>();
				// The timer's button, tapped.
				Assert.True(EngineLoop.StepUntil(() => Shown<AsfGuildBattle.TimerUI>() != null, 2000, 5));
				FieldSession.Press("_button");
				Assert.True(EngineLoop.StepUntil(() => Shown<AsfGuildBattle.ResultWindow>() != null, 2000, 5));
				AsfGuildBattle.ResultWindow result = Shown<AsfGuildBattle.ResultWindow>();
				Assert.True(EngineLoop.StepUntil(() => result.transform.Find("_rightTitleLabel").GetComponent<UILabel>().text == "Hawks", 2000, 5));
				BarListManager ranking = result.transform.Find("_rankingBarListManager").GetComponent<BarListManager>();
				Assert.Equal(new[] { "Knights", "Wolves" }, ranking.bar_list.ConvertAll(bar => ((AsfGuildBattle.ResultBar.BarMetaData)bar.MetaData).name).ToArray());
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// Guild ranking: the battle ranking NPC opens the ranking menu, whose personal ranking
	/// lists the overall and a class's ranking picked from its pull-downs, and whose guild button
	/// lists the guilds' ranking that the server gives, highest points first; each ranking's Close
	/// gives the menu back.
	/// </summary>
	[Fact]
	public void BattleRankingNpcListsTheGuildsByPoints()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			Action<BinaryOutputStream> overall = (output) =>
			{
				output.WriteShort(2);
				WriteRankingRow(output, 5, "Knights", 300, 2);
				WriteRankingRow(output, 9, "Wolves", 500, 1);
			};
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, overall);
			FieldSession.Visit("Battle Ranking Clerk");
			// The menu's personal ranking button, found by its words, lists the overall ranking, which
			// its title names, each row with its points.
			CharacterTests.TapWords<PvRankingMenu>("Personal Ranking");
			PlayerRankingBar[] players = null;
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRanking>() != null && Shown<PvRankingMenu>() == null
				&& (players = Array.FindAll(Shown<PvRanking>().GetComponentsInChildren<PlayerRankingBar>(), bar => bar.gameObject.activeSelf)).Length == 2, 2000, 5));
			Assert.Equal("Overall Ranking", Label(Shown<PvRanking>(), "TitleLabel"));
			Assert.Equal(new[] { "500 pt", "300 pt" }, Array.ConvertAll(players, bar => Label(bar, "pointLabel")));
			// Once its own row shows its points and its connecting dialog is gone, its category pull-down, tapped,
			// lists its choices; By Class, tapped, asks for the first class's ranking, whose pull-down, tapped, lists each
			// class by its words; the Healer's, tapped, asks the server for the Healer's (2) class ranking, whose
			// rows, title and the player's own row (its points with their unit) it shows; the other rankings
			// are answered as before.
			PvRanking personal = Shown<PvRanking>();
			Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(Label(personal, "myPointLabel")) && Shown<ConnectingDialogBase>() == null, 2000, 5));
			int me = PlayerController.inst.fieldPlayer.playerNo;
			var asked = new System.Collections.Generic.List<(int course, int feature)>();
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, (request) =>
			{
				int course = request.ReadByte();
				request.ReadInt();
				int feature = request.ReadInt();
				lock (asked)
				{
					asked.Add((course, feature));
				}
				return course != (int)PvpTotalRankingCorse.Feature ? overall : (output) =>
				{
					output.WriteShort(feature == 2 ? 2 : 1);
					WriteRankingRow(output, 7, feature == 2 ? "Hana" : "Dan", 410, 1);
					if (feature == 2)
					{
						WriteRankingRow(output, me, "Me", 230, 2);
					}
				};
			});
			Func<string, PvPopUpList> popup = name => Array.Find(personal.GetComponentsInChildren<PvPopUpList>(), each => each.name == name);
			Func<PvPopUpList, UILabel[]> choices = list => list.mChild.GetComponentsInChildren<UILabel>();
			Taps.Press(popup("m_CategoryPopup").gameObject);
			Assert.Equal(new[] { "Overall", "By Class" }, Array.ConvertAll(choices(popup("m_CategoryPopup")), label => label.text));
			Taps.Press(Array.Find(choices(popup("m_CategoryPopup")), label => label.text == "By Class").gameObject);
			Assert.True(EngineLoop.StepUntil(() => { lock (asked) return asked.Contains(((int)PvpTotalRankingCorse.Feature, 1)); }, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => Label(personal, "TitleLabel") == "Fighter Ranking" && Shown<ConnectingDialogBase>() == null, 2000, 5));
			Taps.Press(popup("m_FeaturePopup").gameObject);
			Assert.Equal(new[] { "Fighter", "Healer Class" }, Array.ConvertAll(choices(popup("m_FeaturePopup")), label => label.text));
			Taps.Press(Array.Find(choices(popup("m_FeaturePopup")), label => label.text == "Healer Class").gameObject);
			Assert.True(EngineLoop.StepUntil(() => { lock (asked) return asked.Contains(((int)PvpTotalRankingCorse.Feature, 2)); }, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => Label(personal, "TitleLabel") == "Healer Class Ranking"
				&& (players = Array.FindAll(personal.GetComponentsInChildren<PlayerRankingBar>(), bar => bar.gameObject.activeSelf)).Length == 2, 2000, 5));
			Assert.Equal(new[] { "Hana", "Me" }, Array.ConvertAll(players, bar => Label(bar, "nameLabel")));
			Assert.Equal(new[] { "2", "230 pt" }, new[] { Label(personal, "myRankLabel"), Label(personal, "myPointLabel") });
			// Its Close, found by its words, gives the menu back.
			CharacterTests.TapWords<PvRanking>("Close");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRankingMenu>() != null && Shown<PvRanking>() == null, 2000, 5));
			// Its guild ranking button, found by its words, lists the guilds' ranking, whose Close gives the menu back.
			CharacterTests.TapWords<PvRankingMenu>("Guild Ranking");
			Assert.True(EngineLoop.StepUntil(() => Shown<GvgRankingBar>() != null, 2000, 5));
			GvgRankingBar[] bars = Array.FindAll(Shown<GvgRanking>().GetComponentsInChildren<GvgRankingBar>(), bar => bar.gameObject.activeSelf);
			Assert.Equal(new[] { "Wolves", "Knights" }, Array.ConvertAll(bars, bar => bar.transform.Find("nameLabel").GetComponent<UILabel>().text));
			Assert.Equal(new[] { "500p", "300p" }, Array.ConvertAll(bars, bar => bar.transform.Find("pointLabel").GetComponent<UILabel>().text));
			CharacterTests.TapWords<GvgRanking>("Close");
			Assert.True(EngineLoop.StepUntil(() => Shown<PvRankingMenu>() != null && Shown<GvgRanking>() == null, 2000, 5));
			Assert.True(SceneManager.invalidGamePlay);
		}
	}

	// The console's replies: 250 crystals held, WvW rank 2, and object 900's state: the forces
	// (numbered from 1) with these scores, life 700 of 1000, summon stocks 5, 6 and 7.
	static void AnswerConsole(FieldSession session, params int[] scores)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 250));
		session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_RANK_INFO, (output) =>
		{
			output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			foreach (int value in new[] { 2, 10, 1, 0, 3600 })
			{
				output.WriteInt(value);
			}
		});
		session.Server.Answer(PacketType.PACKET_TYPE_WVW_OBJECT_MENU_INFO_GET, (output) =>
		{
			output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			output.WriteShort(scores.Length);
			for (int i = 0; i < scores.Length; i++)
			{
				output.WriteInt(i + 1);
				output.WriteInt(scores[i]);
				output.WriteInt(0);
			}
			output.WriteLongLong(0);
			output.WriteBool(false);
			foreach (int value in new[] { 1000, 700, 0, 0, 0, 5, 6, 7 })
			{
				output.WriteInt(value);
			}
		});
	}

	/// <summary>
	/// Console: a WvW object's console NPC opens the console on that object's menus with
	/// the crystals held; each menu's bar shows its price from the object's state that the server
	/// gives (the repair the object's life, the summon the stock against its cost).
	/// </summary>
	[Fact]
	public void WvwConsoleNpcListsTheObjectsMenusWithTheirPrices()
	{
		using (var session = new FieldSession())
		try
		{
			LogIn();
			// Object 901's shipped menus: the repair, the call (a level 1 summon, 40 crystals) and the rally kept for the top force.
			AnswerConsole(session, 100);
			PlaceObjectNpc(session, 901, 901);
			FieldSession.Visit("Console");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWConsole.MainWindow2>() != null && Shown<WvWConsole.MainWindow2>().GetComponentsInChildren<WvWObjectConsoleBar>().Length == 2, 2000, 5));
			WvWConsole.MainWindow2 window = Shown<WvWConsole.MainWindow2>();
			WvWObjectConsoleBar[] bars = window.GetComponentsInChildren<WvWObjectConsoleBar>();
			Assert.Equal(new[] { "Repair", "Call" }, Array.ConvertAll(bars, bar => bar.NameLabel.text));
			Assert.Equal(new[] { "700/1000", "5/40[-]" }, Array.ConvertAll(bars, bar => bar.PriceLabel.text));
			Assert.Equal("250" + StringTable.GetStringTable(StringTable.WVW_OBJECT_CONSOLE_WINDOW.COUNT), window.transform.Find("m_HaveCristalNumLabel").GetComponent<UILabel>().text);
			Assert.False(UIManager.MainUIVisible);
		}
		finally
		{
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// Console: a summon kept for the top force is left out of the console while the
	/// player's force is second, and offered again once the server gives it the top score.
	/// </summary>
	[Fact]
	public void WvwConsoleOffersTheTopForcesSummonAgainOnceThePlayersForceLeads()
	{
		using (var session = new FieldSession())
		try
		{
			LogIn();
			JoinRed(session);
			// Object 901's shipped menus: the repair, the call and the rally kept for the top force.
			PlaceObjectNpc(session, 901, 901);
			foreach (var round in new[] { Tuple.Create(100, new[] { "Repair", "Call" }), Tuple.Create(500, new[] { "Repair", "Call", "Rally" }) })
			{
				// The player's force (1, red) against force 2's 300 points.
				AnswerConsole(session, round.Item1, 300);
				FieldSession.Visit("Console");
				Assert.True(EngineLoop.StepUntil(() => Shown<WvWConsole.MainWindow2>() != null && Shown<WvWConsole.MainWindow2>().GetComponentsInChildren<WvWObjectConsoleBar>().Length > 0, 2000, 5));
				WvWConsole.MainWindow2 window = Shown<WvWConsole.MainWindow2>();
				Assert.Equal(round.Item2, Array.ConvertAll(window.GetComponentsInChildren<WvWObjectConsoleBar>(), bar => bar.NameLabel.text));
				// Its back button (the one its back label sits on) takes taps once its start is done.
				EngineLoop.Step(2);
				Taps.Press(CharacterTests.Part(window, "m_BackButtonLabel").transform.parent.gameObject);
				// The service ends: it gives the main UI back.
				Assert.True(EngineLoop.StepUntil(() => UIManager.MainUIVisible, 2000, 5));
			}
		}
		finally
		{
			ServerInfo.currentServerInfo = null;
		}
	}

	// A match of the room's mode and team rule, whose field the player (red team) enters, played
	// from the start notice, once it is fighting, to the finish notice, the room's final detail giving each
	// team's score, with team index 1 the winner.
	static FieldPlayTests.MapLogin PlayMatch(FieldSession session, PvpRoomMode mode, PvRuleElement.TeamType rule, Action<BinaryOutputStream> players, out PvController controller, params int[] scores)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL, players);
		FieldPlayTests.MapLogin login = EnterField(session, 77, (output) => WriteRoom(output, false, -1, 77, false, mode, rule, players, new int[scores.Length]));
		PvController match = controller = PvController.m_inst;
		session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Start));
		Assert.True(EngineLoop.StepUntil(() => match.IsGameFighting(), 2000, 5));

		session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, true, 1, 77, false, mode, rule, players, scores));
		session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Finish));
		return login;
	}

	/// <summary>
	/// Battle royal: a match of three teams ends in the battle royal's result window,
	/// which ranks the teams by the room's final scores, each under its player's name, and marks
	/// the player's team (second) as lost.
	/// </summary>
	[Fact]
	public void BattleRoyalEndsInTheTeamsRankedByScore()
	{
		using (var session = FieldPlayTests.Field())
		{
			Action<BinaryOutputStream> players = (output) =>
			{
				output.WriteShort(3);
				WritePlayer(output, 1, GameConstants.TeamType.RED, "Aki");
				WritePlayer(output, 2, GameConstants.TeamType.BLUE, "Ben");
				WritePlayer(output, 3, GameConstants.TeamType.gamma, "Cho");
			};
			using (PlayMatch(session, PvpRoomMode.Pvp, PvRuleElement.TeamType.FREE, players, out PvController controller, 3, 5, 1))
			{
				Assert.True(EngineLoop.StepUntil(() => Shown<PvBtlRoyalResultDetail>() != null && Shown<PvBtlRoyalResultDetail>().GetComponentsInChildren<GvgResultBar>().Length == 3, 8000, 5));
				GvgResultBar[] bars = Shown<PvBtlRoyalResultDetail>().GetComponentsInChildren<GvgResultBar>();
				Assert.Equal(new[] { "Ben", "Aki", "Cho" }, Array.ConvertAll(bars, bar => bar.transform.Find("nameLabel").GetComponent<UILabel>().text));
				Assert.Equal(new[] { "1", "2", "3" }, Array.ConvertAll(bars, bar => bar.transform.Find("rankLabel").GetComponent<UILabel>().text));
				Assert.Equal("btn_ResultDetail_lose", Shown<PvBtlRoyalResultDetail>().transform.Find("m_resultSprite").GetComponent<UISprite>().spriteName);
				// Its exit button closes it and leaves the room for the PvP reception, field 1.
				Assert.Equal("Exit", Array.Find(Shown<PvBtlRoyalResultDetail>().GetComponentsInChildren<UILabel>(), label => label.name == "ExitButtonLabel").text);
				RoomLeft(session);
				FieldSession.Press("Close_button");
				Assert.True(EngineLoop.StepUntil(() => Shown<PvBtlRoyalResultDetail>() == null, 2000, 5));
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// Guild battle: a match under the guild rule ends in the guild battle's result
	/// window, which shows the player's own row and ranks the teams by the room's final scores,
	/// each bar with its kills and deaths.
	/// </summary>
	[Fact]
	public void GuildBattleEndsInTheGuildResultWindow()
	{
		using (var session = FieldPlayTests.Field())
		{
			using (PlayMatch(session, PvpRoomMode.Pvp, PvRuleElement.TeamType.GUILD, WritePlayers, out PvController controller, 3, 5))
			{
				Assert.True(EngineLoop.StepUntil(() => Shown<GvgResultDetail>() != null && Shown<GvgResultDetail>().GetComponentsInChildren<GvgResultBar>().Length == 2, 8000, 5));
				GvgResultDetail window = Shown<GvgResultDetail>();
				Assert.Equal("Aki", window.transform.Find("PlayerNameLabel").GetComponent<UILabel>().text);
				GvgResultBar[] bars = window.GetComponentsInChildren<GvgResultBar>();
				Assert.Equal(new[] { "1", "2" }, Array.ConvertAll(bars, bar => bar.transform.Find("rankLabel").GetComponent<UILabel>().text));
				Assert.Equal(new[] { "5-0", "3-0" }, Array.ConvertAll(bars, bar => bar.transform.Find("recordLabel").GetComponent<UILabel>().text));
				// Its exit button closes it and leaves the room for the PvP reception, field 1.
				Assert.Equal("Exit", Array.Find(window.GetComponentsInChildren<UILabel>(), label => label.name == "ExitButtonLabel").text);
				RoomLeft(session);
				FieldSession.Press("BackBt");
				Assert.True(EngineLoop.StepUntil(() => window == null, 2000, 5));
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// League: a league match ends in the league's result window, which ranks the teams
	/// by the room's final scores, names the player's team after its player and shows the
	/// player's own row.
	/// </summary>
	[Fact]
	public void LeagueMatchEndsInTheLeagueResultWindow()
	{
		using (var session = FieldPlayTests.Field())
		{
			using (PlayMatch(session, PvpRoomMode.League, PvRuleElement.TeamType.FREE, WritePlayers, out PvController controller, 3, 5))
			{
				Assert.True(EngineLoop.StepUntil(() => Shown<LeagueBattleResultDetail>() != null && Shown<LeagueBattleResultDetail>().GetComponentsInChildren<GvgResultBar>().Length == 2, 8000, 5));
				LeagueBattleResultDetail window = Shown<LeagueBattleResultDetail>();
				Assert.True(EngineLoop.StepUntil(() => window.transform.Find("m_playerNameLabel").GetComponent<UILabel>().text == "Aki", 2000, 5));
				GvgResultBar[] bars = window.GetComponentsInChildren<GvgResultBar>();
				Assert.Equal(new[] { "1", "2" }, Array.ConvertAll(bars, bar => bar.transform.Find("rankLabel").GetComponent<UILabel>().text));
				Assert.Equal("Aki", bars[1].transform.Find("nameLabel").GetComponent<UILabel>().text);
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// League inspection: a league match whose final detail says it was inspected ends in
	/// the inspection result window, which lists each team's players with the rank points the
	/// server gives for each, and marks the winner (blue) and the loser (red).
	/// </summary>
	[Fact]
	public void InspectedLeagueMatchEndsInTheInspectionResultWindow()
	{
		using (var session = FieldPlayTests.Field())
		{
			Action<BinaryOutputStream> players = (output) =>
			{
				output.WriteShort(2);
				WritePlayer(output, 1, GameConstants.TeamType.RED, "Aki");
				WritePlayer(output, 2, GameConstants.TeamType.BLUE, "Ben");
			};
			using (PlayMatch(session, PvpRoomMode.League, PvRuleElement.TeamType.FREE, players, out PvController controller, 3, 5))
			{
				// The final detail: the match was inspected (the flag after the team rule).
				session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, true, 1, 7, true, PvpRoomMode.League, PvRuleElement.TeamType.FREE, players, 3, 5));
				// Each player's rank points: 1000 and their character number.
				session.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_GET_STATUS, (request) =>
				{
					int characterNo = request.ReadInt();
					return (output) =>
					{
						foreach (int value in new[] { 3, 90, 0, 2, 0 })
						{
							output.WriteInt(value);
						}
						output.WriteShort(0);
						output.WriteInt(1000 + characterNo);
					};
				});
				Assert.True(EngineLoop.StepUntil(() => Shown<LeagueBattleInspectResultWindow>() != null && Shown<LeagueBattleInspectResultWindow>().GetComponentsInChildren<PvResultPlayerBar>().Length == 2, 8000, 5));
				LeagueBattleInspectResultWindow window = Shown<LeagueBattleInspectResultWindow>();
				foreach (var team in new[] { Tuple.Create("m_redTeamGrid", "Aki", 1001), Tuple.Create("m_blueTeamGrid", "Ben", 1002) })
				{
					PvResultPlayerBar bar = Assert.Single(window.transform.Find(team.Item1).GetComponentsInChildren<PvResultPlayerBar>());
					Assert.Equal(team.Item2, bar.transform.Find("nameLabel").GetComponent<UILabel>().text);
					Assert.Equal(team.Item3 + " rank points", bar.transform.Find("recordLabel").GetComponent<UILabel>().text);
				}
				Assert.Equal("img_txt_defeat", window.transform.Find("m_redTeamResultSprite").GetComponent<UISprite>().spriteName);
				Assert.Equal("img_txt_victory", window.transform.Find("m_blueTeamResultSprite").GetComponent<UISprite>().spriteName);
				// Its back button closes it and leaves the room for the PvP reception, field 1.
				Assert.Equal("Back", Array.Find(window.GetComponentsInChildren<UILabel>(), label => label.name == "m_exitButtonLabel").text);
				RoomLeft(session);
				FieldSession.Press("backButton");
				Assert.True(EngineLoop.StepUntil(() => window == null, 2000, 5));
				Assert.True(new FieldPlayTests.MapLogin(1).Entered());
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// Leaving WvW: on the WvW server (reached through the preparer) the return icon's
	/// window, answered no, closes, and answered yes asks the server for the lobby; the main menu's
	/// logout opens the WvW logout dialog with the WvW logout message; its extra button leaves WvW:
	/// after the notice damage traffic stops and the session is pointed at the player's original
	/// server, the settings' entry of the group the start signed in to, and the player is logged in
	/// again there, back on its field.
	/// </summary>
	[Fact]
	public void WvwLogoutsExtraButtonTakesThePlayerBackToTheOriginalServer()
	{
		using (var session = new MenuSession())
		try
		{
			LogIn();
			EnterWvW();
			// First the return icon: its window shows the crystals held (the server's status); no
			// closes it, and on yes (opened again) the server is asked for the lobby.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 250));
			bool asked = false;
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_RETURN_LOBBY, (input) =>
			{
				asked = true;
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			foreach (string answer in new[] { "Button_NO", "Button_YES" })
			{
				PressIcon(MenuIconDatas.IconKind.WvWReturn);
				Assert.True(EngineLoop.StepUntil(() => Shown<WvWReturnLobbyWindow>() != null
					&& Shown<WvWReturnLobbyWindow>().transform.Find("m_FrameLabel").GetComponent<UILabel>().text == "Crystals held: [FFD700]250[-]", 2000, 5));
				Assert.Equal(new[] { "Return to the Lobby", "Return to your force's lobby?", "Returning costs crystals.", "Yes", "No" },
					Array.ConvertAll(new[] { "m_TitleLabel", "m_Msg1Label", "m_Msg2Label", "Button_YES/m_YesButtonLabel", "Button_NO/m_NoButtonLabel" },
					label => Shown<WvWReturnLobbyWindow>().transform.Find(label).GetComponent<UILabel>().text));
				FieldSession.Press(answer);
				Assert.True(EngineLoop.StepUntil(() => Shown<WvWReturnLobbyWindow>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 2000, 5));
				Assert.Equal(answer == "Button_YES", asked);
			}
			// The logout dialog, its no answered, closes and gives the main UI back.
			session.Open(MainMenuExec.UIManagerKind.LOG_OUT);
			FieldSession.Press("ExitNoButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWLogoutWindow>() == null && UIManager.MainUIVisible, 2000, 5));
			WvWLogoutWindow window = session.Open(MainMenuExec.UIManagerKind.LOG_OUT).GetComponent<WvWLogoutWindow>();
			Assert.Equal(new[] { "Log Out", "Log out, or leave the World Battle for your own server?", "Yes", "No", "Leave the World Battle" },
				Array.ConvertAll(new[] { "m_TitleLabel", "m_Msg", "m_YesButtonLabel", "m_NoButtonLabel", "m_Button01Label" }, name => Label(window, name)));
			CharacterTests.Tap<WvWLogoutWindow>("Button01");
			ServerInfo origin = TorrelixSetting.Instance.ServerInfoList.Find(info => info.serverGroupNo == NetManager.originServerGroupNo);
			Assert.True(EngineLoop.StepUntil(() => ServerInfo.currentServerInfo == origin, 2000, 5));
			Assert.False(GameConstants.IsWvWServer(origin.serverGroupNo));
			Assert.True(NetManager.inst.isDamageAnnul);
			// logged in again there: on the original server's field 1, the WvW icons gone, the main UI and play given back
			Assert.True(EngineLoop.StepUntil(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5000, 5));
			Assert.Same(origin, ServerInfo.currentServerInfo);
			Assert.Equal(1, SceneManager.currentField.field_no);
			Assert.False(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.WvWCircumstances));
			Assert.False(NetManager.inst.isDamageAnnul);
			// and the main menu answers there: its logout opens the plain logout dialog, whose no closes it
			session.Open(MainMenuExec.UIManagerKind.LOG_OUT);
			Assert.Null(Shown<WvWLogoutWindow>());
			// asking in words
			Assert.Contains("Log out?" + Environment.NewLine + "You will return to the title screen.", Array.ConvertAll(Shown<YesNoExec>().GetComponentsInChildren<UILabel>(), label => label.text));
			FieldSession.Press("Button_No");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() == null && UIManager.MainUIVisible, 2000, 5));
		}
		finally
		{
			NetManager.inst.isDamageAnnul = false;
			SceneManager.invalidGamePlay = false;
		}
	}

	/// <summary>
	/// Occupation: on the WvW server the field entry shows the WvW icons; the status icon,
	/// tapped, opens the forces' status (its bars named after the forces), whose occupation button
	/// opens the map: each field's icon shows the flag of the force that the server says holds it
	/// (none where nobody does) and the battle mark where 50 players or more are. The WvW logout
	/// dialog's yes tells the server and closes the game.
	/// </summary>
	[Fact]
	public void WvwOccupationMapShowsTheForceHoldingEachField()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			// Field 801 holds 60 players (40 red, 15 blue, 5 green), 802 holds 10; the cannon (object 900,
			// 1000 HP shipped) on 801 has taken 250.
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_FIELD_INFO, (output) =>
			{
				output.WriteInt(2);
				foreach (int[] field in new[] { new[] { 801, 60, 3, 1, 40, 2, 15, 3, 5 }, new[] { 802, 10, 0 } })
				{
					foreach (int value in field)
					{
						output.WriteInt(value);
					}
				}
				foreach (int value in new[] { 1, 900, 250, 801 })
				{
					output.WriteInt(value);
				}
			});
			// Red (1) holds 801, green (3) holds 802, nobody 803.
			session.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_AREA_INFO, (output) =>
			{
				output.WriteShort(3);
				foreach (int[] area in new[] { new[] { 801, 1 }, new[] { 802, 3 }, new[] { 803, 0 } })
				{
					output.WriteInt(area[0]);
					output.WriteInt(area[1]);
					output.WriteInt(0);
				}
			});
			EnterWvW();
			PressIcon(MenuIconDatas.IconKind.WvWCircumstances);
			// The status window's bars name the three forces.
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.ForceStatusWindow>() != null && Array.FindAll(Shown<WvWMenu.ForceStatusWindow>().GetComponentsInChildren<UILabel>(),
				label => label.text == "Red Force" || label.text == "Blue Force" || label.text == "Green Force").Length == 6, 2000, 5));
			// Its Rank Info opens the ranks, whose back key gives the status back; its Recent Log
			// and Commands open theirs, whose back key ends the menu; its Close ends it too.
			CharacterTests.Tap<WvWMenu.ForceStatusWindow>("m_rank_info_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.RankInfoWindow>() != null && Shown<WvWMenu.ForceStatusWindow>() == null, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.RankInfoWindow>() == null && Shown<WvWMenu.ForceStatusWindow>() != null, 2000, 5));
			foreach (string button in new[] { "m_recent_log_button", "m_simple_command_button", "m_close_button" })
			{
				CharacterTests.Tap<WvWMenu.ForceStatusWindow>(button);
				Func<bool> opened = () => button == "m_recent_log_button" ? Shown<WvWMenu.RacentLogWindow>() != null : Shown<WvWMenu.SimpleCommandWindow>() != null;
				if (button != "m_close_button")
				{
					Assert.True(EngineLoop.StepUntil(() => opened() && Shown<WvWMenu.ForceStatusWindow>() == null, 2000, 5), button);
					InputState.Down.Add(KeyCode.Escape);
				}
				Assert.True(EngineLoop.StepUntil(() => !opened() && Shown<WvWMenu.ForceStatusWindow>() == null && UIManager.MainUIVisible, 2000, 5), button);
				PressIcon(MenuIconDatas.IconKind.WvWCircumstances);
			}
			CharacterTests.Tap<WvWMenu.ForceStatusWindow>("m_occupation_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.OccupationWindow>() != null && Shown<WvWMenu.MapIcon>().transform.Find("m_force_icon").gameObject.activeSelf, 2000, 5));
			WvWMenu.MapIcon[] icons = Shown<WvWMenu.OccupationWindow>().GetComponentsInChildren<WvWMenu.MapIcon>(true);
			Assert.Equal(new[] { 801, 802, 803, 804 }, Array.ConvertAll(icons, icon => icon.field_no));
			Assert.Equal(new[] { "wvw_flag_red", "wvw_flag_green", null, null }, Array.ConvertAll(icons, icon =>
			{
				UISprite flag = icon.transform.Find("m_force_icon").GetComponent<UISprite>();
				return flag.gameObject.activeSelf ? flag.spriteName : null;
			}));
			Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(icons, icon => icon.transform.Find("m_battle_icon").gameObject.activeSelf));
			// Field 801's icon opens its detail: the force holding it, its cannon's HP and each
			// force's players; its Close gives the map back.
			Taps.Press(icons[0].gameObject);
			WvWMenu.OccupationDetailWindow detail = null;
			Assert.True(EngineLoop.StepUntil(() => (detail = Shown<WvWMenu.OccupationDetailWindow>()) != null, 2000, 5));
			Assert.Equal(new[] { "Red Force", "Cannon", "HP 750", "Red 40", "Blue 15", "Green 5" }, Array.ConvertAll(new[] { "m_force_name_label", "m_occupation_object_name_label",
				"m_occupation_object_hp_label", "m_join_red_count_label", "m_join_blue_count_label", "m_join_green_count_label" }, name => Label(detail, name)));
			CharacterTests.Tap<WvWMenu.OccupationDetailWindow>("m_close_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.OccupationDetailWindow>() == null && Shown<WvWMenu.OccupationWindow>() != null, 2000, 5));
			// Force Status gives the forces' status back; the map opened again, Close ends the menu.
			CharacterTests.Tap<WvWMenu.OccupationWindow>("m_force_status_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.OccupationWindow>() == null && Shown<WvWMenu.ForceStatusWindow>() != null, 2000, 5));
			CharacterTests.Tap<WvWMenu.ForceStatusWindow>("m_occupation_button");
			CharacterTests.Tap<WvWMenu.OccupationWindow>("m_close_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.OccupationWindow>() == null && Shown<WvWMenu.ForceStatusWindow>() == null && UIManager.MainUIVisible, 2000, 5));
			// The map's Commands opens the commands, whose back key ends the menu.
			PressIcon(MenuIconDatas.IconKind.WvWCircumstances);
			CharacterTests.Tap<WvWMenu.ForceStatusWindow>("m_occupation_button");
			CharacterTests.Tap<WvWMenu.OccupationWindow>("m_simple_command_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.SimpleCommandWindow>() != null && Shown<WvWMenu.OccupationWindow>() == null, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.SimpleCommandWindow>() == null && UIManager.MainUIVisible, 2000, 5));
			// The status's Commands opens the commands, listing the map's phrases; its Range lists the world's,
			// the second of which, picked and sent by Remark and its question's Send, is said on the world's
			// WvW channel by its number; its Close ends the menu.
			PressIcon(MenuIconDatas.IconKind.WvWCircumstances);
			CharacterTests.Tap<WvWMenu.ForceStatusWindow>("m_simple_command_button");
			WvWMenu.SimpleCommandWindow commands = null;
			Assert.True(EngineLoop.StepUntil(() => (commands = Shown<WvWMenu.SimpleCommandWindow>()) != null, 2000, 5));
			BarListManager phrases = commands.GetComponentsInChildren<BarListManager>()[0];
			Assert.Equal(new[] { "Commands", "Map", "Attack!" }, new[] { Label(commands, "m_title_label"), Label(CharacterTests.Part(commands, "m_range_button").transform, "m_label"), Label(phrases.bar_list[0], "m_name_label") });
			CharacterTests.Tap<WvWMenu.SimpleCommandWindow>("m_range_button");
			Assert.True(EngineLoop.StepUntil(() => phrases.bar_list.Count == 5 && Label(phrases.bar_list[1], "m_name_label") == "All forces, defend our forts!", 2000, 5));
			Taps.Press(phrases.bar_list[1].gameObject);
			CharacterTests.Tap<WvWMenu.SimpleCommandWindow>("m_remark_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
			EngineLoop.Step(2);
			Taps.Press(UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>().YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.chatDatas.allLogDatas.Length > 0, 2000, 5));
			ChatElement said = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal(new object[] { "2", ChatType.WVWFIXED }, new object[] { said.message, said.chat_type.type });
			CharacterTests.Tap<WvWMenu.SimpleCommandWindow>("m_close_button");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvWMenu.SimpleCommandWindow>() == null && UIManager.MainUIVisible, 2000, 5));
			// The WvW logout dialog's yes tells the server and returns to the title: the game closes.
			bool loggedOut = false;
			session.Server.Answer(PacketType.PACKET_TYPE_LOGOUT, (input) =>
			{
				loggedOut = true;
				return (output) => { };
			});
			try
			{
				Assert.True(EngineLoop.StepUntil(() => Taps.Menu(MainMenuExec.UIManagerKind.LOG_OUT), 2000, 5));
				FieldSession.Press("ExitYesButton");
				Assert.True(EngineLoop.StepUntil(() => loggedOut && !NetManager.inst.isLogin && UnityEngine.Application.isQuitting, 3000, 5));
			}
			finally
			{
				UnityEngine.Application.CancelQuit();
			}
		}
	}

	// The player taken to the WvW server as the program takes it: the WvW preparer's window, past
	// its three steps (its OK button, whose name is hidden) and its confirmations (its confirm
	// button), copies the character and logs in to the WvW server (39, the WvW group that the
	// title's server info names) that the settings list; the field entry there
	// (NetManager.instanceInFieldReset) shows the WvW icons.
	static void EnterWvW()
	{
		FieldSession.Visit("WvW Preparer");
		Assert.True(EngineLoop.StepUntil(() => Shown<WvW.PrepareWindow2>() != null, 2000, 5));
		// Its start done: the crystals held shown.
		UILabel crystals = Shown<WvW.PrepareWindow2>().transform.Find("m_crystal_value_labelHolder/m_crystal_value_label").GetComponent<UILabel>();
		Assert.True(EngineLoop.StepUntil(() => crystals.text == "000", 2000, 5));
		foreach (string button in new[] { Module.gxm<string>(3803067795u), Module.gxm<string>(3803067795u), Module.gxm<string>(3803067795u), "ConfirmButton", "ConfirmButton" })
		{
			EngineLoop.Step(2);
			FieldSession.Press(button);
		}
		// The entry done: on the WvW server, the WvW icons it adds are there and the player is logged in again,
		// landed on the field (until then a touch aims at an NPC from the air, off the screen).
		Assert.True(EngineLoop.StepUntil(() => GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) && MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.WvWCircumstances) && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 5000, 5));
		FieldSession.Landed();
	}

	// The server's room detail once the player has left the room: no room.
	static void RoomLeft(FieldSession session)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => output.WriteBool(false));
	}

	// Presses the room's way out on the HUD once it is shown (a frame after it, as the count panel
	// comes), whose question shows these title and message words.
	static void LeaveAsks(string title, string message)
	{
		Assert.True(EngineLoop.StepUntil(() => UIManager.existExitButton, 2000, 5));
		EngineLoop.Step(2);
		FieldSession.Press("_exitButton");
		Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() != null, 2000, 5));
		string[] asked = Array.ConvertAll(Shown<YesNoExec>().GetComponentsInChildren<UILabel>(), label => label.text);
		Assert.Contains(title, asked);
		Assert.Contains(message, asked);
	}

	// Presses the HUD's menu icon of that kind once it is shown.
	internal static void PressIcon(MenuIconDatas.IconKind kind)
	{
		UGUI.MenuIcon icon = null;
		Assert.True(EngineLoop.StepUntil(() => (icon = Array.Find(UnityEngine.Object.FindObjectsOfType<UGUI.MenuIcon>(), each => each.type == kind && each.gameObject.activeInHierarchy)) != null, 2000, 5), kind + " icon not shown");
		Taps.Press(icon.gameObject);
	}

	/// <summary>
	/// Presets: the PvP preset NPC, the server holding no copy of the player to go on
	/// with, opens the preset screen, which lists the shipped presets by name.
	/// </summary>
	[Fact]
	public void PvpPresetNpcListsTheShippedPresets()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			FieldSession.Visit("Preset PvP Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<PresetSelectBar>() != null, 2000, 5));
			PresetSelectBar[] bars = Array.FindAll(Shown<PresetSelectPanel>().GetComponentsInChildren<PresetSelectBar>(), bar => bar.gameObject.activeSelf);
			Assert.Equal(new[] { "Fighter Duel", "Healer Support" }, Array.ConvertAll(bars, bar => bar.transform.Find("m_NameLabel").GetComponent<UILabel>().text));
			Assert.True(SceneManager.invalidGamePlay);
		}
	}

	/// <summary>
	/// The WvW fixed chat: its menu icon, which the WvW server's field entry shows, opens
	/// the fixed chat's list, which shows the map's phrases of the string table; the first phrase
	/// chosen and confirmed is said on the map's WvW channel by its number.
	/// </summary>
	[Fact]
	public void WvWFixedChatIconSaysTheChosenPhrase()
	{
		using (var session = new FieldSession())
		{
			LogIn();
			// The list's one-time hint has been shown.
			PlayerPrefs.SetInt("RvR_chatconfig_selectbar_idx", 1);
			EnterWvW();
			PressIcon(MenuIconDatas.IconKind.WvWFixedChat);
			WvWFixedChatSelectBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = Array.FindAll(Resources.FindObjectsOfTypeAll<WvWFixedChatSelectBar>(), bar => bar.gameObject.activeInHierarchy)).Length == 5, 2000, 5));
			Assert.Equal(new[] { "Gather here!", "Enemy approaching!", "Follow me!", "Hold this position!", "Well done!" }, Array.ConvertAll(bars, bar => bar.NameLabel.text));

			// The list's OK (its label "OK") asks; the confirmation's no (its label "Cancel") says nothing, its yes the phrase.
			WvWFixedChatSelectWindow list = UnityEngine.Object.FindObjectOfType<WvWFixedChatSelectWindow>();
			Assert.Equal(new[] { "OK", "Close" }, new[] { "OK_button/m_OKButtonLabel", "Close_button/m_CloseButtonLabel" }.Select(path => list.transform.Find(path).GetComponent<UILabel>().text).ToArray());
			CharacterTests.Tap<WvWFixedChatSelectWindow>("OK_button");
			WvWFixedChatConfirmWindow confirm = null;
			Assert.True(EngineLoop.StepUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<WvWFixedChatConfirmWindow>()) != null, 2000, 5));
			Assert.Equal(new[] { "OK", "Cancel" }, new[] { "btn_n_02/m_YesButtonLabel", "btn_n_01/m_NoButtonLabel" }.Select(path => confirm.transform.Find(path).GetComponent<UILabel>().text).ToArray());
			FieldSession.Press("btn_n_01");
			Assert.True(EngineLoop.StepUntil(() => confirm == null, 2000, 5));
			EngineLoop.Step(10);
			Assert.Empty(GameSystem.inst.chatDatas.allLogDatas);
			CharacterTests.Tap<WvWFixedChatSelectWindow>("OK_button");
			CharacterTests.Tap<WvWFixedChatConfirmWindow>("btn_n_02");
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.chatDatas.allLogDatas.Length > 0, 2000, 5));
			ChatElement line = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal("1", line.message);
			Assert.Equal(ChatType.WVWFIXED_AREA, line.chat_type.type);
			// The channel switch lists the world's phrases; the close button closes the list.
			UILabel channel = UnityEngine.Object.FindObjectOfType<WvWFixedChatSelectWindow>().transform.Find("Kettei_button/m_SelectButtonLabel").GetComponent<UILabel>();
			Assert.Equal("Map", channel.text);
			FieldSession.Press("Kettei_button");
			Assert.True(EngineLoop.StepUntil(() => channel.text == "World" && bars[0].NameLabel.text == "Attack!", 2000, 5));
			FieldSession.Press("Close_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<WvWFixedChatSelectWindow>() == null && UIManager.MainUIVisible, 2000, 5));
			// Opened again, the back key closes the list, asking nothing.
			PressIcon(MenuIconDatas.IconKind.WvWFixedChat);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<WvWFixedChatSelectWindow>() != null, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<WvWFixedChatSelectWindow>() == null && UIManager.MainUIVisible, 2000, 5));
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
		}
	}

	/// <summary>
	/// Siege entered: during the siege's hours the siege reception NPC's menu lists the
	/// forts; the fort tapped, its entry confirmed, the player (not of the owner's alliance) is sent
	/// into the fort's first field at that field's entrance (of the owner's alliance, the player is
	/// asked for the field, and the choice's close sends nothing). The tower's item box closes by its OK.
	/// </summary>
	[Fact]
	public void SiegeReceptionSendsThePlayerIntoTheFortTapped()
	{
		using (var session = new FieldSession())
		try
		{
			LogIn();
			AnswerForts(session);
			AnswerGuild(session);
			// The commands: the server's time (a Tuesday at 20:30, inside the shipped siege hours), and
			// the entrance asked for.
			string entrance = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				string args = request.ReadStdString(true);
				if (command == GameConstants.REQUEST_SIEGE_ENTRANCE)
				{
					entrance = args;
				}
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(new DateTime(2026, 12, 15, 20, 30, 0).ToString("s", System.Globalization.CultureInfo.InvariantCulture), true);
				};
			});
			// The tower's item box, touched, shows its OK (its label "OK"), which closes it.
			FieldSession.Visit("Tower Item Box");
			OccupiedTowerItemBox box = null;
			Assert.True(EngineLoop.StepUntil(() => (box = Shown<OccupiedTowerItemBox>()) != null, 2000, 5));
			Assert.Equal("OK", box.transform.Find("okButton/m_okButtonLabel").GetComponent<UILabel>().text);
			FieldSession.Press("okButton");
			Assert.True(EngineLoop.StepUntil(() => box == null && UIManager.MainUIVisible, 2000, 5));
			FieldSession.Visit("Siege Receptionist");
			FieldSession.Press("btn_room_move");
			Assert.True(EngineLoop.StepUntil(() => Shown<SiegeFortsBar>() != null, 2000, 5));
			SiegeFortsBar fort = Array.Find(Shown<SiegeMenuWindow>().GetComponentsInChildren<SiegeFortsBar>(), bar => bar.FortElement.fort_no == 2);
			// Were the player's alliance the fort's owner (alliance 5, as the server now says), the entry
			// would ask for the fort's field in the field choice, whose close (its label "Close") asks no
			// entrance and gives the menu back.
			session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(5);
				output.WriteInt(9);
				output.WriteStdString("Knights", false);
				output.WriteInt(1);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteLongLong(0);
			});
			Taps.Press(fort.gameObject);
			CharacterTests.Tap<YesNoWindowWithFrame>("BtnYes");
			TransportSelectWindow fields = null;
			Assert.True(EngineLoop.StepUntil(() => (fields = Shown<TransportSelectWindow>()) != null, 2000, 5));
			Assert.Equal("Close", fields.transform.Find("cancel/_cancelButtonLabel").GetComponent<UILabel>().text);
			CharacterTests.Tap<TransportSelectWindow>("cancel");
			Assert.True(EngineLoop.StepUntil(() => Shown<TransportSelectWindow>() == null && Shown<SiegeFortsBar>() != null, 2000, 5));
			Assert.Null(entrance);
			// The player's alliance (2) not the owner, the fort tapped is entered.
			AnswerForts(session);
			Taps.Press(fort.gameObject);
			CharacterTests.Tap<YesNoWindowWithFrame>("BtnYes");
			Assert.True(EngineLoop.StepUntil(() => entrance != null, 2000, 5));
			Assert.Equal(new[] { "21", "8", "0", "30", "90" }, entrance.Split(' ').Take(5).ToArray());
		}
		finally
		{
			SiegeMenuWindowManager.inst = null;
		}
	}

	/// <summary>
	/// Siege off its day: off the siege's hold day the siege reception's menu lists the
	/// forts, none to enter; the fort tapped is named with the alliances that may move into it, and
	/// no entrance is asked. Its alliance tab's recruit switch turns recruiting on, its guardian
	/// button tells that the guild has learned no guardian, its application check lists the
	/// guild that applied, and its recruit bar's alliance search applies to join the alliance chosen.
	/// </summary>
	[Fact]
	public void SiegeReceptionOffItsDayNamesTheFortTapped()
	{
		using (var session = new FieldSession())
		try
		{
			LogIn();
			AnswerForts(session);
			AnswerGuild(session);
			// The server's time: a Friday, no siege.
			string entrance = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				string args = request.ReadStdString(true);
				if (command == GameConstants.REQUEST_SIEGE_ENTRANCE)
				{
					entrance = args;
				}
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(new DateTime(2026, 12, 18, 20, 30, 0).ToString("s", System.Globalization.CultureInfo.InvariantCulture), true);
				};
			});
			FieldSession.Visit("Siege Receptionist");
			FieldSession.Press("btn_room_move");
			Assert.True(EngineLoop.StepUntil(() => Shown<SiegeFortsBar>() != null, 2000, 5));
			Taps.Press(Array.Find(Shown<SiegeMenuWindow>().GetComponentsInChildren<SiegeFortsBar>(), bar => bar.FortElement.fort_no == 2).gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<OKWindowWithFrame>() != null, 2000, 5));
			UILabel[] shown = Shown<OKWindowWithFrame>().GetComponentsInChildren<UILabel>();
			Assert.Contains("Move", Array.ConvertAll(shown, label => label.text));
			Assert.Contains("The alliances that may move into East Fort:", Array.ConvertAll(shown, label => label.text));
			EngineLoop.Step(10);
			Assert.Null(entrance);
			// Its OK answered, the menu shows its rule tab and close button, which closes it.
			FieldSession.Press("ButtonOK");
			Assert.True(EngineLoop.StepUntil(() => Shown<OKWindowWithFrame>() == null, 2000, 5));
			EngineLoop.Step(2);
			SiegeMenuWindow menu = Shown<SiegeMenuWindow>();
			Assert.Equal(new[] { "Rules", "Close" }, new[] { menu.transform.Find("btn_Rule/m_RuleButtonLabel").GetComponent<UILabel>().text, menu.transform.Find("btn_AllianceRelease/m_CloseButtonLabel").GetComponent<UILabel>().text });
			// Its alliance tab (the player the master of the alliance's parent guild, Knights) shows the
			// recruit switch, off, which turns recruiting on.
			session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(5);
				output.WriteInt(9);
				output.WriteStdString("Knights", false);
				output.WriteInt(1);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteLongLong(0);
			});
			int switched = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_RECRUIT_ON_OFF, (request) =>
			{
				switched++;
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// One guild (Rangers) has applied to join the alliance.
			session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_GET_APP_LIST, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteShort(1);
				output.WriteInt(0);
				output.WriteInt(12);
				output.WriteStdString("Rangers", false);
				output.WriteInt(1);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteLongLong(0);
			});
			FieldSession.Press("btn_AllianceGuild");
			// The tab is loaded once it lists the alliance's guilds (none but its own: the recruit bar).
			Assert.True(EngineLoop.StepUntil(() => menu.GetComponentsInChildren<SiegeAllianceGuildBar>().Length == 1, 2000, 5));
			Assert.Contains("Recruiting: Off", Array.ConvertAll(menu.GetComponentsInChildren<UILabel>(), label => label.text));
			FieldSession.Press("btn_GuildClose");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
			Assert.Contains("The alliance is now recruiting.", Array.ConvertAll(Shown<OkWindowExec>().GetComponentsInChildren<UILabel>(), label => label.text));
			Assert.Equal(1, switched);
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() == null, 2000, 5));
			// Its guardian button (its label "Guardian") tells that the guild has learned no guardian.
			EngineLoop.Step(2);
			Assert.Equal("Guardian", menu.transform.Find("btn_AllianceGuildApply/m_GuardianButtonLabel").GetComponent<UILabel>().text);
			FieldSession.Press("btn_AllianceGuildApply");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
			Assert.Contains("Your guild has not learned to call a guardian.", Array.ConvertAll(Shown<OkWindowExec>().GetComponentsInChildren<UILabel>(), label => label.text));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() == null, 2000, 5));
			// Its application check (its label "Applications") lists the guild that applied in the
			// applications' window, whose back (its label "Back") gives the menu back, its tab listed again.
			EngineLoop.Step(2);
			Assert.Equal("Applications", menu.transform.Find("m_AllianceMenuObj/btn_Help/m_AllianceApplyCheckButtonLabel").GetComponent<UILabel>().text);
			SiegeAllianceGuildBar listed = menu.GetComponentsInChildren<SiegeAllianceGuildBar>()[0];
			FieldSession.Press("btn_Help");
			SiegeAllianceGuildApplyWindow applications = null;
			Assert.True(EngineLoop.StepUntil(() => (applications = Shown<SiegeAllianceGuildApplyWindow>()) != null && Shown<SiegeMenuWindow>() == null
				&& Array.Exists(applications.GetComponentsInChildren<UILabel>(), label => label.text == "Rangers"), 2000, 5));
			Assert.Equal("Back", applications.transform.Find("BackButton/m_BackButtonLabel").GetComponent<UILabel>().text);
			CharacterTests.Tap<SiegeAllianceGuildApplyWindow>("BackButton");
			Assert.True(EngineLoop.StepUntil(() => applications == null && Shown<SiegeMenuWindow>() == menu && listed == null && menu.GetComponentsInChildren<SiegeAllianceGuildBar>().Length == 1, 2000, 5));
			// Its recruit bar (the alliance holding no guild but its own) opens the alliance search,
			// which lists the alliances recruiting (Ironwood's, alliance 8) with the first chosen. Its
			// apply, confirmed, asks to join that alliance: refused, the failure is told and the search
			// comes back; taken, the application is told sent and the menu comes back.
			session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_GET_CALL_FOR_JOB_LIST, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteShort(1);
				output.WriteInt(8);
				output.WriteInt(20);
				output.WriteStdString("Ironwood", false);
				output.WriteInt(2);
				output.WriteByte(1);
				output.WriteByte(0);
				output.WriteLongLong(0);
			});
			var applied = new System.Collections.Generic.List<int>();
			ServerApiResult answer = ServerApiResult.GAMEAPIRESULT_ALLIANCE_JOIN_APP_DENIAL_PREVIOUS;
			session.Server.Answer(PacketType.PACKET_TYPE_SIEGE_SEND_APP, (request) =>
			{
				applied.Add(request.ReadInt());
				return (output) => output.WriteInt((int)answer);
			});
			EngineLoop.Step(2);
			Assert.Contains("Look for an alliance", Array.ConvertAll(menu.GetComponentsInChildren<SiegeAllianceGuildBar>()[0].GetComponentsInChildren<UILabel>(), label => label.text));
			Taps.Press(menu.GetComponentsInChildren<SiegeAllianceGuildBar>()[0].gameObject);
			SiegeAllianceGuildSearchWindow search = null;
			Assert.True(EngineLoop.StepUntil(() => (search = Shown<SiegeAllianceGuildSearchWindow>()) != null && Shown<SiegeMenuWindow>() == null && !ConnectingDialogBase.IsExist
				&& Array.Exists(search.GetComponentsInChildren<SiegeAllianceGuildBar>(), bar => Array.Exists(bar.GetComponentsInChildren<UILabel>(), label => label.text == "Ironwood")), 2000, 5));
			foreach (string told in new[] { "Your application could not be sent.", "Your application to Ironwood's alliance was sent." })
			{
				Assert.Equal("Apply", CharacterTests.Part(search, "hidden2206955958").GetComponentInChildren<UILabel>().text);
				CharacterTests.Tap<SiegeAllianceGuildSearchWindow>("hidden2206955958");
				Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() != null, 2000, 5));
				Assert.Contains("Apply to join Ironwood's alliance?", Array.ConvertAll(Shown<YesNoExec>().GetComponentsInChildren<UILabel>(), label => label.text));
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
				Assert.Contains(told, Array.ConvertAll(Shown<OkWindowExec>().GetComponentsInChildren<UILabel>(), label => label.text));
				FieldSession.Press("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() == null, 2000, 5));
				answer = ServerApiResult.GAMEAPIRESULT_OK;
				if (search != null)
				{
					Assert.True(EngineLoop.StepUntil(() => Shown<SiegeAllianceGuildSearchWindow>() == search, 2000, 5));
					EngineLoop.Step(2);
				}
			}
			Assert.Equal(new[] { 8, 8 }, applied);
			Assert.True(EngineLoop.StepUntil(() => search == null && Shown<SiegeMenuWindow>() == menu && !ConnectingDialogBase.IsExist && menu.GetComponentsInChildren<SiegeAllianceGuildBar>().Length == 1, 2000, 5));
			EngineLoop.Step(2);
			FieldSession.Press("btn_AllianceRelease");
			Assert.True(EngineLoop.StepUntil(() => menu == null && UIManager.MainUIVisible, 2000, 5));
		}
		finally
		{
			SiegeMenuWindowManager.inst = null;
		}
	}

	/// <summary>
	/// The dungeon guide: the guide opens the dungeon select menu, whose challenge button
	/// opens the challenge dungeon's main menu: its new button lists the categories of the dungeons
	/// open (the shipped dungeon 1's), a category tapped its dungeons, its back button the
	/// categories again and its recruit button the rooms recruiting, paged by the category picked;
	/// its close button gives play back. The select menu's evolution button opens the evolution
	/// dungeon's main menu, whose try button shows its spots, whose recovery uses the Potion held,
	/// whose recruit button shows the rooms again and whose close button goes back to the select
	/// menu, whose own close button gives play back. With no recovery item left, its recovery
	/// button offers the shop's item, unpaid for want of coins, and gives the menu back.
	/// A recruiting room's join, with no dungeon point left, does the same from its recruit menu.
	/// Between the two, the dungeon transfer clerk's Yes takes the player to the quest dungeon reception.
	/// </summary>
	[Fact]
	public void DungeonGuideOpensEachDungeonsMainMenu()
	{
		// A Potion held, the shipped dungeon point recovery item.
		var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 99L, itemNo = 6003, itemCount = 1 } };
		using (var session = new FieldSession((server) => server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag))))
		{
			LogIn();
			FieldSession.Visit("Dungeon Guide");
			Assert.True(EngineLoop.StepUntil(() => Shown<DungeonSelectMenu>() != null, 2000, 5));
			Assert.Equal(new[] { "Adventure Spots", "Evolution Spots", "Challenge Spots", "Back" }, Array.ConvertAll(
				new[] { "m_TitleLabel", "m_EvoDungeonButtonLebel", "m_ChallengeDungeonButtonLebel", "m_CloseButtonLabel" }, name => Label(Shown<DungeonSelectMenu>(), name)));
			Assert.False(UIManager.MainUIVisible);
			FieldSession.Press("BTN-10");
			ChallengeDungeonMainMenuWindow challenge = null;
			// The server lists no room recruiting.
			Assert.True(EngineLoop.StepUntil(() => (challenge = Shown<ChallengeDungeonMainMenuWindow>()) != null && Label(challenge, "m_NameLabel") == "No room is recruiting.", 2000, 5));
			Assert.Equal("Recruiting", Label(challenge, "m_RightTitleLabel"));
			Assert.Null(Shown<DungeonSelectMenu>());
			FieldSession.Press("CreateButton");
			// The first category's bar (its name the category's, none for the first, and the caption).
			Assert.True(EngineLoop.StepUntil(() => Label(challenge, "m_RightTitleLabel") == "New" && Label(Shown<ChallengeDungeonMenuBar>(), "m_NameLabel") == "Dungeons", 2000, 5));
			Taps.Press(Shown<ChallengeDungeonMenuBar>().gameObject);
			Assert.True(EngineLoop.StepUntil(() => Label(Shown<ChallengeDungeonMenuBar>(), "m_NameLabel") == "Trial Tower", 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Label(challenge, "m_RightTitleLabel") == "New" && Label(Shown<ChallengeDungeonMenuBar>(), "m_NameLabel") == "Dungeons", 2000, 5));
			// Its recruit button shows the recruiting rooms again.
			FieldSession.Press("PullDownCommonButton");
			Assert.True(EngineLoop.StepUntil(() => Label(challenge, "m_RightTitleLabel") == "Recruiting" && Label(Shown<ChallengeDungeonMenuBar>(), "m_NameLabel") == "No room is recruiting.", 2000, 5));
			// Refreshed, eleven rooms of dungeon 1 recruit (not guild-only); its category picked from
			// the category list, they fill two pages, the eleventh on the second.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) =>
			{
				output.WriteLongLong(0);
				output.WriteShort(11);
				for (int uid = 1; uid <= 11; uid++)
				{
					WriteRoomRow(output, uid, "tower", 1, comment: "0");
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, string.Empty, FieldVsRule.NORMAL, 1, 0, 0, 0, 1, 1, 1000, false, -1, 77, false, PvpRoomMode.Challenge, PvRuleElement.TeamType.FREE, WritePlayers, 0));
			FieldSession.Press("UpdateButton");
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && Shown<ChallengeDungeonMenuBar>()?.RoomInfo.room_uid == 1, 2000, 5));
			FieldSession.Press("CategoryButton");
			Taps.Press(Array.Find(challenge.GetComponentsInChildren<CategoryBar>(), bar => bar.CategoryNo == (int)ChallengeDungeonElement.Category.FREE).gameObject);
			Taps.Press(CharacterTests.Part(challenge, "m_BarPageCtrl/m_RightArrow"));
			Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonMenuBar>()?.RoomInfo.room_uid == 11, 2000, 5));
			// (the rooms gone again: none listed, none found)
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) => { output.WriteLongLong(0); output.WriteShort(0); });
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => output.WriteBool(false));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<ChallengeDungeonMainMenuWindow>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 2000, 5));

			// The dungeon transfer clerk asks to go to the quest dungeon reception; its Yes moves the player
			// to the reception's entrance (the Meadow's), the field loaded anew.
			FieldSession.Visit("Dungeon Transfer Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<YesNoExec>() is YesNoExec transfer && new[] { "Transfer", "Go to the quest dungeon reception?" }
				.All(words => Array.Exists(transfer.GetComponentsInChildren<UILabel>(), label => label.text == words)), 2000, 5));
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.LoadingWindow>() != null, 2000, 5));
			Assert.True(new FieldPlayTests.MapLogin(1).Entered());

			FieldSession.Visit("Dungeon Guide");
			FieldSession.Press("BTN-00");
			EvolutionDungeonMainMenu evolution = null;
			// The server lists no room recruiting.
			Assert.True(EngineLoop.StepUntil(() => (evolution = Shown<EvolutionDungeonMainMenu>()) != null && Label(evolution, "m_NameLabel") == "None", 2000, 5));
			Assert.Equal("Recruiting", Label(evolution, "m_RightTitleLabel"));
			FieldSession.Press("TryButton");
			Assert.Equal("Spots", Label(evolution, "m_RightTitleLabel"));
			// Its recovery button (the Potion held) opens the recovery menu, whose item bar opens the
			// item choice with the Potion chosen; decided, the recovery uses it.
			FieldSession.Press("RepairButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonTryFailMenu>() != null, 2000, 5));
			FieldSession.Press("BonusMissionBar");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonItemSelectMenu>() != null && Label(Shown<EvolutionDungeonItemSelectMenu>(), "m_ItemNameLabel") == "Potion", 2000, 5));
			FieldSession.Press("DecideButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonTryFailMenu>() != null && Label(Shown<EvolutionDungeonTryFailMenu>(), "m_ItemNameLabel") == "Potion", 2000, 5));
			string heal = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				string args = request.ReadStdString(true);
				if (command == GameCommandConsts.CHARA_HEAL_ITEM_USE)
				{
					heal = args;
					// (the Potion used: the bag holds none)
					bag.Clear();
				}
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
				};
			});
			FieldSession.Press("OkButton");
			Assert.True(EngineLoop.StepUntil(() => heal != null, 2000, 5));
			Assert.StartsWith("6003", heal);
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonTryFailMenu>() == null && Shown<EvolutionDungeonMainMenu>() != null, 2000, 5));
			// The Potion used, the bag holds none: the recovery button, its notice closed, offers the
			// shop's dungeon point item (the settings' ACShopItemIdDungeonPoint) in the shop's buy
			// dialog with its price; with no coins held (only billing sells them) the dialog tells of
			// the shortage, and closed, the purchase ends unpaid and the menu is back.
			FieldSession.Press("RepairButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec notice && Shown<EvolutionDungeonMainMenu>() == null
				&& Array.Exists(notice.GetComponentsInChildren<UILabel>(), label => label.text == "You hold no item that recovers dungeon points. The shop sells them."), 2000, 5));
			FieldSession.Press("ComfirmationButton");
			ShopBuyEndsUnpaid("Potion");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonMainMenu>() == evolution, 2000, 5));
			FieldSession.Press("RecruitButton");
			Assert.Equal("Recruiting", Label(evolution, "m_RightTitleLabel"));
			FieldSession.Press("ButtonClose");
			Assert.True(EngineLoop.StepUntil(() => Shown<DungeonSelectMenu>() != null && Shown<EvolutionDungeonMainMenu>() == null, 2000, 5));
			// A room recruiting (of the shipped evolution dungeon 1, which takes a dungeon point): its
			// bar opens the recruit menu, whose join, no dungeon point left (the server's none), tells
			// so, and closed, offers the shop's dungeon point item, unpaid, and the recruit menu is back;
			// its back key gives the main menu back, and opened again, so does its cancel.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (output) =>
			{
				output.WriteLongLong(0);
				output.WriteShort(1);
				WriteRoomRow(output, 42, "cave", 1);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, 42, 0, 0, 0, 1, 1000, false, -1, 77, false, PvpRoomMode.EvolutionDungeon, PvRuleElement.TeamType.FREE, WritePlayers, 0));
			// (the menu's opening commands answered as the server does: its time, and no pet in the box)
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				string answer = command == GameCommandConsts.GET_SERVER_TIME ? DateTime.Now.ToString("s") : ((int)ServerApiResult.GAMEAPIRESULT_OK) + " 0 0 10";
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(answer, true);
				};
			});
			FieldSession.Press("BTN-00");
			EvolutionDungeonMenuBar room = null;
			Assert.True(EngineLoop.StepUntil(() => (evolution = Shown<EvolutionDungeonMainMenu>()) != null && (room = Shown<EvolutionDungeonMenuBar>()) != null && room.RoomInfo.room_uid == 42, 2000, 5));
			Taps.Press(room.gameObject);
			EvolutionDungeonRecruitMenu recruit = null;
			Assert.True(EngineLoop.StepUntil(() => (recruit = Shown<EvolutionDungeonRecruitMenu>()) != null && Label(recruit, "m_LeftTitleLabel") == "Crystal Cave" && !ConnectingDialogBase.IsExist, 2000, 5));
			Assert.Equal("1 DP", Label(recruit, "m_UseDPValLabel"));
			FieldSession.Press("OKButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec shortDP && Shown<EvolutionDungeonRecruitMenu>() == null
				&& Array.Exists(shortDP.GetComponentsInChildren<UILabel>(), label => label.text == "You have no DP left. Recover it with an item."), 2000, 5));
			FieldSession.Press("ComfirmationButton");
			ShopBuyEndsUnpaid("Potion");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonRecruitMenu>() == recruit, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonRecruitMenu>() == null && Shown<EvolutionDungeonMainMenu>() == evolution, 2000, 5));
			Taps.Press(room.gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonRecruitMenu>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			// With a dungeon point held, a join that the server refuses (another character of the account
			// entered) tells so in the centred notice, whose OK gives the recruit menu back.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, dungeonPoints: 1));
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_USER_DUPLICATE_ENTRY);
				output.WriteInt(1);
			});
			FieldSession.Press("OKButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() == null && Shown<EvolutionDungeonRecruitMenu>() != null, 2000, 5));
			FieldSession.Press("CancelButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<EvolutionDungeonRecruitMenu>() == null && Shown<EvolutionDungeonMainMenu>() == evolution, 2000, 5));
			FieldSession.Press("ButtonClose");
			Assert.True(EngineLoop.StepUntil(() => Shown<DungeonSelectMenu>() != null && Shown<EvolutionDungeonMainMenu>() == null, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<DungeonSelectMenu>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 2000, 5));
		}
	}

	// The shop's buy dialog that an opener shows for an item lacking: the item's product and price;
	// with no coins held (only billing sells them) it tells of the shortage, and closed, the purchase
	// ends unpaid (the dialog and its menu gone).
	internal static void ShopBuyEndsUnpaid(string item)
	{
		AcShopItemBuyDialog buy = null;
		Assert.True(EngineLoop.StepUntil(() => (buy = Shown<AcShopItemBuyDialog>()) != null && !string.IsNullOrEmpty(Label(buy, "m_ItemCostLabel")), 2000, 5));
		Assert.Equal(item, Label(buy, "m_BuyItemNameLabel"));
		Assert.Equal("100 coins", Label(buy, "m_ItemCostLabel"));
		Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() is OkWindowExec shortage && Array.Exists(shortage.GetComponentsInChildren<UILabel>(), label => label.text == "You do not hold enough coins."), 2000, 5));
		FieldSession.Press("ComfirmationButton");
		Assert.True(EngineLoop.StepUntil(() => buy == null && UnityEngine.Object.FindObjectOfType<AcShopItemBuyMenu>() == null, 2000, 5));
	}

	/// <summary>
	/// The technical battle's result: the server's move into a technical battle room's
	/// field (the shipped battle 0's, scored by kills) makes its controller; its finish notice ends
	/// the battle and opens the result window with the server's result (12 defeated, the best 30),
	/// whose OK closes it.
	/// </summary>
	[Fact]
	public void TechBattleRoomFinishShowsTheResultWindow()
	{
		using (var session = FieldPlayTests.Field())
		using (EnterField(session, 77, (output) => WriteRoom(output, false, -1, 77, false, PvpRoomMode.TechnicalBattle, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
		{
			Assert.NotNull(TechBattleRoomController.instance);
			session.Server.Answer(PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RESULT, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(12);
				output.WriteLongLong(0);
				output.WriteInt(30);
			});
			session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Finish));
			TechBattleResultWindow result = null;
			Assert.True(EngineLoop.StepUntil(() => (result = Shown<TechBattleResultWindow>()) != null && Label(result, "m_ClearValueLabel") == "12 defeated", 2000, 5));
			Assert.Equal("30 defeated", Label(result, "m_BestValueLabel"));
			FieldSession.Press("WindowCloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<TechBattleResultWindow>() == null, 2000, 5));
		}
	}

	// The evolution dungeon, the official tournament, the WvW preparation and
	// crystals, and the defense mode, each from its opener.

	/// <summary>
	/// Evolution dungeon: the server's move into the room's field makes the evolution
	/// dungeon's controller (the login's room detail is an evolution room with no wait), which plays
	/// at once and shows its count; the finish notice ends it.
	/// </summary>
	[Fact]
	public void EvolutionDungeonIsEnteredAndCountsItsTimeDown()
	{
		using (var session = FieldPlayTests.Field())
		{
			using (EnterField(session, 77, (output) => WriteRoom(output, false, -1, 77, false, PvpRoomMode.EvolutionDungeon, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
			{
				EvolutionDungeonController controller = EvolutionDungeonController.m_inst;
				Assert.Equal(PvController.PvState.Playing, controller.GetState());
				// Its count (whose format is a hidden string) shows.
				Assert.True(EngineLoop.StepUntil(() => Shown<UGUI.DungeonController.CountPanel>() != null, 2000, 5));

				session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Finish));
				Assert.True(EngineLoop.StepUntil(() => controller.GetState() == PvController.PvState.End, 2000, 5));
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}

	/// <summary>
	/// Official tournaments: the tournament NPC opens the menu of its shop's tournament
	/// held at the server's time, for the player's team that the server gives, and each menu's
	/// buttons their windows: on the qualifying day the qualifying menu (its ranking, a team's
	/// member's profile, the matching and participation, the watching), on the final selection's
	/// the final selection's menu (its ranking menu), after the tournament the finished
	/// tournament's menu, with two held the list of both, on the guild tournament's final day the
	/// bracket menu, and while entry is open the tournament's menu: its schedule shows the
	/// tournament's periods, and its entry button the team: its leader, points and members against
	/// the qualifying rule's team size, and its members.
	/// </summary>
	[Fact]
	public void OfficialTournamentNpcOpensTheMenuOfTheTournamentHeld()
	{
		// The NPC has no greeting text, so its message window closes at once. The shipped
		// tournament 5 of the clerk's shop (3), held from 2020 to 2099, its qualifying (rule 1, teams
		// of 4, 20:00 to 21:00) on 2099-01-01 and 02, its final selection on 05 and 06.
		using (var session = new FieldSession())
		try
		{
			LogIn();
			// The commands: the server's time, first the qualifying's first day at 20:30.
			DateTime now = new DateTime(2099, 1, 1, 20, 30, 0);
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(now.ToString("s", System.Globalization.CultureInfo.InvariantCulture), true);
				};
			});
			// Team 4, Reds, led by the player: 120 points, 3 members, not recruiting.
			int me = PlayerController.inst.fieldPlayer.playerNo;
			string myName = PlayerController.inst.fieldPlayer.playerName;
			session.Server.Answer(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO, (output) =>
			{
				output.WriteInt(4);
				output.WriteStdString("Reds", false);
				output.WriteInt(me);
				output.WriteStdString(myName, false);
				foreach (int value in new[] { 120, 0, 3, 0 })
				{
					output.WriteInt(value);
				}
			});
			// The team's 3 battles left, and the ranking: Blues first, Reds second.
			session.Server.Answer(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_AFF_TABLE, (output) =>
			{
				output.WriteInt(3);
				output.WriteInt(1);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, (output) =>
			{
				output.WriteShort(2);
				WriteRankingRow(output, 7, "Blues", 150, 1);
				WriteRankingRow(output, 4, "Reds", 120, 2);
			});
			FieldSession.Visit("Tournament Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvPreliminaryMenuWindow>() != null, 2000, 5));
			Transform preliminary = Shown<OfficialPvPreliminaryMenuWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => preliminary.Find("RankLabel").GetComponent<UILabel>().text == "2", 2000, 5));
			Assert.Equal("3 battles left", preliminary.Find("RemainingLabel").GetComponent<UILabel>().text);
			// Its ranking button lists the ranking with the team's own row; its back button returns.
			FieldSession.Press("RankingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingWindow>() != null, 2000, 5));
			Transform ranking = Shown<OfficialPvRankingWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => ranking.Find("myRankLabel").GetComponent<UILabel>().text == "2", 2000, 5));
			Assert.Equal("Reds", ranking.Find("myNameLabel").GetComponent<UILabel>().text);
			// Its bar of Blues (team 7) lists their member Kai (31) that the server gives, and Kai's
			// bar Kai's profile, whose back button returns to the ranking.
			int membersOf = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_MEMBER, (request) =>
			{
				request.ReadInt();
				membersOf = request.ReadInt();
				return (output) =>
				{
					output.WriteByte(1);
					output.WriteInt(31);
					output.WriteStdString("Kai", false);
					output.WriteShort(12);
					output.WriteInt(1);
				};
			});
			ShopTests.AnswerProfile(session.Server, (character) => character == 31 ? "Kai" : "?", 12);
			GvgRankingBar blues = null;
			Assert.True(EngineLoop.StepUntil(() => (blues = Array.Find(ranking.GetComponentsInChildren<GvgRankingBar>(), bar => bar.RankInfo.name == "Blues")) != null, 2000, 5));
			Taps.Press(blues.gameObject);
			TimeAttackJoinPlayerBar kai = null;
			Assert.True(EngineLoop.StepUntil(() => (kai = Array.Find(Shown<OfficialPvRankingTeamInfoWindow>().GetComponentsInChildren<TimeAttackJoinPlayerBar>(), bar => bar.PlayerNo == 31)) != null, 2000, 5));
			Assert.Equal(7, membersOf);
			Taps.Press(kai.gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvProfileWindow>() != null && Shown<OfficialPvRankingWindow>() == null, 2000, 5));
			Transform profile = Shown<OfficialPvProfileWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => profile.Find("LeftTitleLabel").GetComponent<UILabel>().text == "Kai", 2000, 5));
			Assert.Equal("12", profile.Find("LevelLabel").GetComponent<UILabel>().text);
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvProfileWindow>() == null && Shown<OfficialPvRankingWindow>() != null, 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingWindow>() == null && Shown<OfficialPvPreliminaryMenuWindow>() != null, 2000, 5));
			// Its matching button opens the matching window; with no room of the tournament open, the
			// window's matching makes one on the rule's map (77) for its time (300 seconds), and on the
			// server's refusal offers a retry; its cancel returns to the menu.
			int[] made = null;
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_MAKE_ROOM, (request) =>
			{
				made = new[] { request.ReadInt(), request.ReadInt(), request.ReadInt() };
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
					output.WriteByte(0);
				};
			});
			FieldSession.Press("MatchingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvMatchingWindow>() != null, 2000, 5));
			Transform matching = Shown<OfficialPvMatchingWindow>().transform;
			FieldSession.Press("MatchingButton");
			Assert.True(EngineLoop.StepUntil(() => made != null && matching.Find("MatchingButton/MatchingButtonLabel").GetComponent<UILabel>().text == "Retry", 2000, 5));
			Assert.Equal(77, made[0]);
			Assert.Equal(300, made[2]);
			// Its retry, with the team's room (42) of the tournament listed as joined and an opponent
			// there, opens the participation window; its join asks the server for a place in the room
			// (refused: the notice's OK), and its cancel returns to the qualifying menu.
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, (request) =>
			{
				int organize = request.ReadByte();
				return (output) =>
				{
					output.WriteLongLong(0);
					output.WriteShort(organize == 3 ? 1 : 0);
					if (organize == 3)
					{
						WriteRoomRow(output, 42, "cup", 5);
					}
				};
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (output) => WriteRoom(output, 42, 0, 0, 60, 1, 0, false, -1, 77, false, PvpRoomMode.Officialpvp, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0));
			long reserved = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, (request) =>
			{
				reserved = request.ReadLongLong();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
			});
			FieldSession.Press("MatchingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvParticipationMenuWindow>() != null && Shown<OfficialPvMatchingWindow>() == null, 2000, 5));
			FieldSession.Press("UI_btn_participation");
			Assert.True(EngineLoop.StepUntil(() => reserved == 42, 2000, 5));
			FieldSession.Press("ComfirmationButton");
			FieldSession.Press("UI_btn_cancel");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvParticipationMenuWindow>() == null && Shown<OfficialPvPreliminaryMenuWindow>() != null, 2000, 5));
			// Its watching button opens the watching menu, whose close returns to it.
			FieldSession.Press("WatchingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvWatchingMenuWindow>() != null && Shown<OfficialPvPreliminaryMenuWindow>() == null, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvWatchingMenuWindow>() == null && Shown<OfficialPvPreliminaryMenuWindow>() != null, 2000, 5));
			// Its close ends the clerk's menus.
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvPreliminaryMenuWindow>() == null && OfficialPvMenuManager.inst == null, 2000, 5));

			// On the final selection's first day (2099-01-05, the team second of the qualifying): the
			// final selection's menu with the team's final rank, and the first final's notice, whose
			// OK tells the server; its ranking button opens the ranking menu, whose final ranking
			// shows the team's row, and each closes back.
			now = new DateTime(2099, 1, 5, 20, 30, 0);
			int finalFirst = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_OFFICIAL_PVP_FINAL_FIRST, (request) =>
			{
				finalFirst = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Visit("Tournament Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvFinalSelectionMenuWindow>() != null, 2000, 5));
			Transform final = Shown<OfficialPvFinalSelectionMenuWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => final.Find("RankLabel").GetComponent<UILabel>().text == "2", 2000, 5));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => finalFirst == 5, 2000, 5));
			FieldSession.Press("Btn_ranking");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingMenu>() != null && Shown<OfficialPvFinalSelectionMenuWindow>() == null, 2000, 5));
			FieldSession.Press("FinalRankButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingWindow>() != null, 2000, 5));
			ranking = Shown<OfficialPvRankingWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => ranking.Find("myNameLabel").GetComponent<UILabel>().text == "Reds", 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingMenu>() != null, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingMenu>() == null && Shown<OfficialPvFinalSelectionMenuWindow>() != null, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvFinalSelectionMenuWindow>() == null && OfficialPvMenuManager.inst == null, 2000, 5));

			// After the tournament: its menu's final ranking button opens the ranking (no own row),
			// and its close button ends it.
			now = new DateTime(2099, 1, 10, 12, 0, 0);
			FieldSession.Visit("Tournament Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvEndMenuWindow>() != null, 2000, 5));
			FieldSession.Press("FinalRanking");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingWindow>() != null && Shown<OfficialPvEndMenuWindow>() == null, 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvEndMenuWindow>() != null, 2000, 5));
			FieldSession.Press("closeBtn");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvEndMenuWindow>() == null && OfficialPvMenuManager.inst == null, 2000, 5));

			// In the last month of tournament 5, when the shop's tournament 6 is held too: the list of
			// both, whose bar of tournament 5 opens its finished menu; that menu's close ends them.
			now = new DateTime(2099, 12, 15, 12, 0, 0);
			FieldSession.Visit("Tournament Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvInSessionWindow>() != null, 2000, 5));
			OfficialPvInSessionBar[] held = null;
			Assert.True(EngineLoop.StepUntil(() => (held = Shown<OfficialPvInSessionWindow>().GetComponentsInChildren<OfficialPvInSessionBar>()).Length == 2
				&& held[1].transform.Find("NameLabel").GetComponent<UILabel>().text != string.Empty, 2000, 5));
			Assert.Equal(new[] { "Open Cup", "Winter Cup" }, Array.ConvertAll(held, bar => bar.transform.Find("NameLabel").GetComponent<UILabel>().text));
			Taps.Press(held[0].gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvEndMenuWindow>() != null && Shown<OfficialPvInSessionWindow>() == null, 2000, 5));
			FieldSession.Press("closeBtn");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvEndMenuWindow>() == null && OfficialPvMenuManager.inst == null, 2000, 5));

			// On guild tournament 6's final selection day (2100-01-05, held alone): the guild's team
			// (4) that the server gives has its next battle against team 9 at 20:00, so the clerk opens
			// the bracket menu with that battle and the team's final rank; its ranking button opens
			// the ranking and back, and its close ends it.
			now = new DateTime(2100, 1, 5, 12, 0, 0);
			session.Server.Answer(PacketType.PACKET_TYPE_OFFICIAL_GVG_GUILD_TABLE, (output) =>
			{
				output.WriteInt(4);
				output.WriteStdString("Reds", false);
				output.WriteInt(2);
				output.WriteStdString("Mio", false);
				foreach (int value in new[] { 120, 0, 3, 0 })
				{
					output.WriteInt(value);
				}
			});
			int nextOf = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_O_TPVP_GET_NEXT_BATTTLE_INFO, (request) =>
			{
				request.ReadInt();
				nextOf = request.ReadInt();
				return (output) =>
				{
					foreach (int value in new[] { 1, 4, 9, 0, 0 })
					{
						output.WriteInt(value);
					}
					long start = (long)(new DateTime(2100, 1, 5, 20, 0, 0) - DateTime.UnixEpoch).TotalMilliseconds;
					output.WriteLongLong(start);
					output.WriteLongLong(start + 1800000);
				};
			});
			FieldSession.Visit("Tournament Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTournamentMenuWindow>() != null, 2000, 5));
			Transform bracket = Shown<OfficialPvTournamentMenuWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => bracket.Find("m_RankLabel").GetComponent<UILabel>().text == "2", 2000, 5));
			Assert.Equal(4, nextOf);
			Assert.Equal("Next battle: 2100/1/5 20:00", bracket.Find("m_NextBattleTextLabel").GetComponent<UILabel>().text);
			FieldSession.Press("RankingButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvRankingWindow>() != null && Shown<OfficialPvTournamentMenuWindow>() == null, 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTournamentMenuWindow>() != null, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTournamentMenuWindow>() == null && OfficialPvMenuManager.inst == null, 2000, 5));

			// While entry is open (the server's 2098-12-30): the menu's schedule button shows the
			// entry's period, its qualifying button the qualifying's with the days left, and its
			// close button returns to the menu.
			now = new DateTime(2098, 12, 30, 12, 0, 0);
			FieldSession.Visit("Tournament Clerk");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvMenu>() != null, 2000, 5));
			FieldSession.Press(SwitchSpriteChange.ObjectName.Ruleinfobutton.ToString());
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvScheduleWindow>() != null && Shown<OfficialPvMenu>() == null, 2000, 5));
			Transform schedule = Shown<OfficialPvScheduleWindow>().transform;
			Assert.Equal("Open Cup", schedule.Find("TournamentNameLabel").GetComponent<UILabel>().text);
			Assert.Equal("2020/1/1 - 2099/1/2", schedule.Find("PeriodLabel").GetComponent<UILabel>().text);
			FieldSession.Press("QualifyingButton");
			Assert.Equal("2099/1/1 - 2099/1/2", schedule.Find("PeriodLabel").GetComponent<UILabel>().text);
			Assert.Equal("3 days left", schedule.Find("PeriodTextLabel").GetComponent<UILabel>().text);
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvScheduleWindow>() == null && Shown<OfficialPvMenu>() != null, 2000, 5));
			// Its watching button, with no battle yet, tells when the qualifying's battles can be
			// watched (its days and the rule's hours); the notice's OK returns to the menu.
			FieldSession.Press(SwitchSpriteChange.ObjectName.Watchingbutton.ToString());
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null && Shown<OfficialPvMenu>() == null, 2000, 5));
			Assert.Contains("Battles can be watched from 2099/01/01 20:00:00 to 2099/01/02 21:00:00.", Array.ConvertAll(Shown<OkWindowExec>().GetComponentsInChildren<UILabel>(), label => label.text));
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() == null && Shown<OfficialPvMenu>() != null, 2000, 5));
			FieldSession.Press(SwitchSpriteChange.ObjectName.Entrybutton.ToString());
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTeamInfoWindow>() != null, 2000, 5));
			Transform team = Shown<OfficialPvTeamInfoWindow>().transform;
			UILabel members = team.Find("MemberLabel").GetComponent<UILabel>();
			Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(members.text), 2000, 5));
			Assert.Equal(myName, team.Find("LeaderLabel").GetComponent<UILabel>().text);
			Assert.StartsWith("120", team.Find("PointLabel").GetComponent<UILabel>().text);
			// The members (3) of the rule's 4, about the separator the window's hidden text gives.
			Assert.StartsWith("3", members.text);
			Assert.EndsWith("4", members.text);
			// Its members button (named by a hidden string) lists the team's members that the server
			// gives (Kai alone): Kai's bar asks for Kai's profile and shows it, whose back button returns
			// to the team; its leader is offered the team search (opened and closed back); its close
			// returns to the menu, whose close ends it.
			FieldSession.Press("hidden1481259324");
			PlayerInfoBar member = null;
			Assert.True(EngineLoop.StepUntil(() => (member = Array.Find(Shown<OfficialPvTeamInfoWindow>().GetComponentsInChildren<PlayerInfoBar>(), bar => bar.MemberData.HasValue && bar.MemberData.Value.charName == "Kai")) != null, 2000, 5));
			Taps.Press(member.gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvProfileWindow>() != null && Shown<OfficialPvTeamInfoWindow>() == null, 2000, 5));
			profile = Shown<OfficialPvProfileWindow>().transform;
			Assert.True(EngineLoop.StepUntil(() => profile.Find("LeftTitleLabel").GetComponent<UILabel>().text == "Kai", 2000, 5));
			FieldSession.Press("BackButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvProfileWindow>() == null && Shown<OfficialPvTeamInfoWindow>() != null, 2000, 5));
			FieldSession.Press("hidden1921000834");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTeamSearchWindow>() != null && Shown<OfficialPvTeamInfoWindow>() == null, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTeamSearchWindow>() == null && Shown<OfficialPvTeamInfoWindow>() != null, 2000, 5));
			FieldSession.Press("hidden880247332");
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvTeamInfoWindow>() == null && Shown<OfficialPvMenu>() != null, 2000, 5));
			FieldSession.Press(SwitchSpriteChange.ObjectName.Closebutton.ToString());
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvMenu>() == null && OfficialPvMenuManager.inst == null, 2000, 5));
		}
		finally
		{
			OfficialPvMenuManager.Delete();
		}
	}

	/// <summary>
	/// Official tournaments: the server's move into a tournament 5 battle's field makes the
	/// official tournament's controller; the server's notice that ends its battle (the controller
	/// ends on the start type) shows the battle's result, each team by its leader's name and score,
	/// and its exit button sends the player back to the PvP reception.
	/// </summary>
	[Fact]
	public void OfficialTournamentBattleShowsItsResultAndLeaves()
	{
		using (var session = FieldPlayTests.Field())
		using (EnterField(session, 77, (output) => WriteRoom(output, 42, 5, 0, 0, 1, 0, true, 1, 77, false, PvpRoomMode.Officialpvp, PvRuleElement.TeamType.FREE, WritePlayers, 1, 3)))
		{
			OfficialPvController controller = OfficialPvController.m_inst;
			// The teams' leaders are Mio's.
			ShopTests.AnswerProfile(session.Server, (character) => "Mio");
			string warp = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
			{
				string command = request.ReadStdString(false);
				string args = request.ReadStdString(true);
				if (command == GameCommandConsts.WARP_COMMUNITY)
				{
					warp = args;
				}
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
				};
			});
			session.Server.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, (output) => output.WriteByte((int)PvpNotifyType.PvpNotifyType_Start));
			Assert.True(EngineLoop.StepUntil(() => Shown<OfficialPvResultWindow>() != null, 2000, 5));
			OfficialPvResultBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = Shown<OfficialPvResultWindow>().GetComponentsInChildren<OfficialPvResultBar>()).Length == 2
				&& bars[1].transform.Find("NameLabel").GetComponent<UILabel>().text == "Mio", 2000, 5));
			// The higher score first.
			Assert.Equal(new[] { "3", "1" }, Array.ConvertAll(bars, bar => bar.transform.Find("ScoreLabel").GetComponent<UILabel>().text));
			FieldSession.Press("ExitButton");
			Assert.True(EngineLoop.StepUntil(() => warp != null && Shown<OfficialPvResultWindow>() == null, 2000, 5));
			Assert.StartsWith(FieldSpecialInfo.SystemFieldPvpReception.fieldId + " ", warp);
			UnityEngine.Object.Destroy(controller.gameObject);
		}
	}

	/// <summary>
	/// Defense mode entered: the server's move into a defense room's field makes the
	/// defense controller (the login's room detail is a defense room with no wait), which plays
	/// and offers the way out: asked in words, its Yes leads back to the field entered before.
	/// </summary>
	[Fact]
	public void DefenseRoomIsEnteredFromItsField()
	{
		using (var session = FieldPlayTests.Field())
		using (EnterField(session, 77, (output) => WriteRoom(output, false, -1, 77, false, PvpRoomMode.Defense, PvRuleElement.TeamType.FREE, WritePlayers, 0, 0)))
		{
			DefenseController controller = DefenseController.instance;
			Assert.Equal(PvController.PvState.Playing, controller.GetState());
			// The way out asks in words; its Yes takes the player back to the field entered last (1).
			LeaveAsks("Leave the Room", "Leave the defense battle and go back to the field?");
			RoomLeft(session);
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(new FieldPlayTests.MapLogin(1).Entered());
			UnityEngine.Object.Destroy(controller.gameObject);
		}
	}

	/// <summary>
	/// Preparation and crystals: the WvW preparation NPC opens the preparation window;
	/// past its first three steps (its OK button) the crystal exchange buys the bundle of 5 chosen
	/// with the money the server gives (at the constant's rate of 10 each) and, on its way back,
	/// the window shows the 5 crystals to take along; confirmed, a copy whose settings the server
	/// refuses to set is told of.
	/// </summary>
	[Fact]
	public void WvwPrepareNpcBuysCrystalsWithTheMoneyHeld()
	{
		var log = new System.IO.StringWriter();
		// The shipped crystals' constants: 10 money a crystal, bundles of 5, up to 20 a buy.
		using (var session = new FieldSession((server) =>
		{
			// The money the player holds (the status the login asks for).
			server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 250));
			// An empty bag (the items to take along are read from it; the login's shortcut bar asks for it).
			server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag>()));
			server.LogTo = log;
		}))
		try
		{
			LogIn();
			// The bag the login's shortcut bar asks for after its equipment is answered before the
			// player talks (the bar keeps no bag after its check).
			Assert.True(EngineLoop.StepUntil(() =>
			{
				string asked;
				lock (log) asked = log.ToString();
				int equip = asked.IndexOf("EQUIPLIST");
				return equip >= 0 && asked.IndexOf("INVENTRYLIST", equip) > 0 && !NetManager.inst.FindPacketTask(typeof(InventoryListResponsePacket));
			}, 2000, 5));
			FieldSession.Visit("WvW Preparer");
			Assert.True(EngineLoop.StepUntil(() => Shown<WvW.PrepareWindow2>() != null, 2000, 5));
			WvW.PrepareWindow2 window = Shown<WvW.PrepareWindow2>();
			UILabel crystals = window.transform.Find("m_crystal_value_labelHolder/m_crystal_value_label").GetComponent<UILabel>();
			Assert.True(EngineLoop.StepUntil(() => crystals.text == "000", 2000, 5));
			// Its OK button (its name is hidden) pressed past the first three steps, then its team
			// change button.
			foreach (string button in new[] { Module.gxm<string>(3803067795u), Module.gxm<string>(3803067795u), Module.gxm<string>(3803067795u), "ChangeTeamButton" })
			{
				EngineLoop.Step(2);
				FieldSession.Press(button);
			}
			WvW.CrystalChangeWindow exchange = Shown<WvW.CrystalChangeWindow>();
			BarListManager bundles = exchange.GetComponentInChildren<BarListManager>();
			Assert.True(EngineLoop.StepUntil(() => bundles.bar_list.Count > 0, 2000, 5));
			// The limit (20 a buy, none held) and the bundle's size shown.
			Assert.Equal("Up to 20 crystals can be bought.", Label(exchange, "m_message_label"));
			Assert.Equal("5 Crystals", Label(bundles.bar_list[0], "m_name_label"));
			// The player counts one bundle up: the bar's up button held a frame.
			Coroutine up = FieldSession.Press("m_up_button", 0f);
			Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(up), 2000, 1));
			Assert.Equal("50", exchange.transform.Find("m_cost_value_labelHolder/m_cost_value_label").GetComponent<UILabel>().text);
			Taps.Press(CharacterTests.Part(exchange, "m_buy_buttonHolder/m_buy_button"));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
			var ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>();
			// It asks for the count counted, in words, and the notice tells the count bought.
			Assert.Equal(new[] { "Buy Crystals", "Buy 5 crystals?", "Yes", "No" }, new[] { Label(ask, "m_title_label"), ask.Message[0].text, ask.YesButtonLabel.text, ask.NoButtonLabel.text });
			// Its buttons take taps once it has started.
			EngineLoop.Step(2);
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal("Purchase Complete", Label(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>(), "m_title_label"));
			Assert.Contains("You bought 5 crystals.", Array.ConvertAll(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>().GetComponentsInChildren<UILabel>(), label => label.text));
			// Its OK button (the one its label sits on) takes taps once it has started.
			EngineLoop.Step(2);
			Taps.Press(CharacterTests.Part(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>(), "m_ok_button_label").transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => window.gameObject.activeInHierarchy && crystals.text == "005", 2000, 5));
			// Confirmed, a copy whose settings the server refuses to set is told of, and the copy's
			// info is not asked for on the way to the WvW server.
			session.Server.Answer(PacketType.PACKET_TYPE_WORLDOVER_INFO_SET, (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL));
			foreach (string button in new[] { "ConfirmButton", "ConfirmButton" })
			{
				EngineLoop.Step(2);
				FieldSession.Press(button);
			}
			Assert.True(EngineLoop.StepUntil(() => Shown<OkWindowExec>() != null, 2000, 5));
			string asked;
			lock (log) asked = log.ToString();
			Assert.DoesNotContain("WORLDOVER_INFO_GET", asked.Substring(asked.IndexOf("WORLDOVER_INFO_SET")));
		}
		finally
		{
			UnityEngine.Object.Destroy(Shown<WvW.PrepareWindow2>()?.gameObject);
		}
	}



}
