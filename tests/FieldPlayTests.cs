using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Play in the field through the own player's per-frame control (PlayerController.Update): the
/// touch stick walks the player, what it sends reaches the stand-in server.
/// </summary>
[Collection("Engine")]
public class FieldPlayTests
{
	// The field as the program reaches it (FieldSession: the start, the title's login).
	internal static FieldSession Field()
	{
		return new FieldSession();
	}

	// The server's log, which lists each request it answered from here on; frames a fixed 0.02 s.
	internal static StringWriter Play(FieldSession session)
	{
		var log = new StringWriter();
		session.Server.LogTo = log;
		EngineLoop.FixedFrameTime = 0.02f;
		return log;
	}

	static string Log(StringWriter log)
	{
		lock (log)
		{
			return log.ToString();
		}
	}

	// Job 8: the touch stick held forward walks the player that way and sends where it goes.
	[Fact]
	public void TouchStickWalksThePlayerAndSendsItsPlace()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				Vector3 start = session.Player.transform.position;
				Vector3 ahead = Ahead(1f) - start;
				Coroutine hold = FieldSession.Hold(new Vector2(0f, 1f), 0.5f);
				Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(hold), 100));
				Vector3 moved = session.Player.transform.position - start;
				Assert.True(Vector3.Dot(moved, ahead) > 1f, "moved " + moved);
				Assert.True(Vector3.Cross(moved, ahead).magnitude < 0.05f, "moved " + moved);
				Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_MOVE_DETAIL"), 500, 5), Log(log).Replace("[server] POST /Effect/ 404\n", "").Replace("[server] POST /Effect/ 404\r\n", ""));

				// Letting go stops it.
				EngineLoop.Step(10);
				Vector3 stopped = session.Player.transform.position;
				EngineLoop.Step(10);
				Assert.Equal(stopped, session.Player.transform.position);
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	/// <summary>
	/// The field given in the field table (in place of a shipped one of its number, on the shipped
	/// map), for a login to that map. Dispose puts back what it changed.
	/// </summary>
	internal sealed class MapLogin : IDisposable
	{
		readonly System.Collections.Generic.Dictionary<int, FieldElement> fields;
		readonly FieldElement saved;
		readonly int fieldNo;

		public MapLogin(FieldElement field)
		{
			fieldNo = field.field_no;
			fields = BattleTests.Fields();
			saved = fields.TryGetValue(fieldNo, out FieldElement shipped) ? shipped : null;
			// On the shipped map, which the stand-in's web host serves.
			field.landscape = fields[1].landscape;
			fields[fieldNo] = field;
		}

		/// <summary>True once the login has entered the field and loaded its map (the player landed on it).</summary>
		public bool Entered()
		{
			bool entered = EngineLoop.StepUntil(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
				&& SceneManager.currentField == fields[fieldNo] && NetManager.inst.channelFieldNo == fieldNo, 2000, 5);
			if (entered)
			{
				FieldSession.Landed();
			}
			return entered;
		}

		public void Dispose()
		{
			fields.Remove(fieldNo);
			if (saved != null)
			{
				fields[fieldNo] = saved;
			}
		}
	}

	// The server's answer to a portal touch, which names no destination: the test reads the touch
	// and moves the character to the field it gives (the push on which NetManager logs in to that
	// map and loads it).
	static void MoveOnTouch(FieldSession session, int fieldNo, Action<BinaryInputStream> read)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_PORTALTOUCH, (request) =>
		{
			read(request);
			session.Server.Account.FieldNo = fieldNo;
			session.Server.Push(PacketType.PACKET_TYPE_MOBFIELDCHANGE, (output) =>
			{
				output.WriteStdString("localhost", false);
				output.WriteInt(session.Server.Port);
				output.WriteInt(fieldNo);
				output.WriteInt(0);
			});
			return GameServer.Replies.Default;
		});
	}

	// Where the camera looks, the metres given ahead of the player on the ground (the touch stick
	// held forward walks that way).
	internal static Vector3 Ahead(float metres)
	{
		Vector3 forward = Camera.main.transform.forward;
		forward.y = 0f;
		return PlayerController.inst.transform.position + forward.normalized * metres;
	}

	// Walks the player with the stick held forward into a portal put ahead of it, once five seconds
	// have passed since the last touch (a portal answers no sooner), until the touch has done what
	// is waited for.
	static void WalkIntoPortal(Action addPortal, Func<bool> touched)
	{
		EngineLoop.FixedFrameTime = 0.3f;
		Assert.True(EngineLoop.StepUntil(() => Time.time > 5.5f, 100));
		EngineLoop.FixedFrameTime = 0.02f;
		addPortal();
		FieldSession.Hold(new Vector2(0f, 1f), 3f);
		Assert.True(EngineLoop.StepUntil(touched, 200, 5));
	}

	// Job 10: walking into a portal of the field asks the server for the warp with where the
	// portal stands; the server's move ends in the login to its map.
	[Fact]
	public void WalkingIntoAPortalTakesThePlayerToItsField()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				using (var login = new MapLogin(new FieldElement { field_no = 7, field_jname = "Harbour", landscape = "Map/harbour" }))
				{
					float portalZ = -1f;
					MoveOnTouch(session, 7, (request) => { request.ReadJavaFloat(); request.ReadJavaFloat(); portalZ = request.ReadJavaFloat(); });
					WalkIntoPortal(() => SceneManager.portalManager.AddNewPortal(7, 0, Ahead(2f)), () => Log(log).Contains("PACKET_TYPE_PORTALTOUCH"));
					Assert.True(login.Entered(), Log(log));
					Assert.Equal(2f, portalZ);
				}
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// Job 10: the quest dungeon's transfer NPC, answered yes, keeps its number and the field the
	// player came from; the portal from the dungeon's reception back to the lobby sends both with
	// its warp, and the server's move takes the player to the lobby.
	[Fact]
	public void LeavingTheQuestDungeonReceptionSendsWhatItsTransferKept()
	{
		PlayerPrefs.DeleteAll();
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				using (var login = new MapLogin(new FieldElement { field_no = 1, field_jname = "Lobby", landscape = "Map/lobby" }))
				{
					GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList.Add(new FieldSpecialInfo { type = FieldSpecialInfo.FieldSpecialType.SystemFieldQueDunReception, fieldId = 30 });
					NetManager.inst.channelFieldNo = 5;
					var npc = new NPCElement { npcNo = 40, npcType = (int)NPCType.NPC_QUEST_DUNGEON_TRANSFER };
					npc.value[0] = 77;
					Coroutine talk = EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(npc, 0, null));
					CharacterTests.Tap<YesNoExec>("Button_Yes");
					Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(talk), 2000, 5));

					// In the reception, the portal to the lobby.
					NetManager.inst.channelFieldNo = 30;
					int raid = -1, before = -1;
					MoveOnTouch(session, 1, (request) => { request.ReadJavaFloat(); request.ReadJavaFloat(); request.ReadJavaFloat(); raid = request.ReadInt(); before = request.ReadInt(); });
					WalkIntoPortal(() => SceneManager.portalManager.AddNewPortal(1, 0, Ahead(2f)), () => Log(log).Contains("PACKET_TYPE_PORTALTOUCH"));
					Assert.True(login.Entered(), Log(log));
					Assert.Equal(77, raid);
					Assert.Equal(5, before);
				}
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
				PlayerPrefs.DeleteAll();
			}
		}
	}
	// Job 10: in the tutorial (the mine, whose field scene holds its manager), a portal walked into holds play
	// and asks; yes takes the player to the portal's field, and play comes back.
	[Fact]
	public void TutorialPortalAsksAndYesTakesThePlayerToItsField()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				using (TutorialTests.EnterTheMine(session))
				using (var login = new MapLogin(new FieldElement { field_no = 7, field_jname = "Harbour", landscape = "Map/harbour" }))
				{
					// The tutorial's message on coming into the mine, read.
					Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated(), 200));
					UGUI.PagedMessageWindow.DestroyWindow();
					WalkIntoPortal(() => SceneManager.portalManager.AddNewPortal(7, 0, Ahead(2f)), () => UnityEngine.Object.FindObjectOfType<YesNoWindow>() != null);
					Assert.True(SceneManager.invalidGamePlay);

					CharacterTests.Tap<YesNoWindow>("Button_OK");
					Assert.True(login.Entered(), Log(log));
					Assert.False(SceneManager.invalidGamePlay);
				}
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 10: a guild raid's next-quest portal holds play only while its touch is asked for: the
	// player walking into it with the stick held walks on past it.
	[Fact]
	public void GuildRaidNextQuestPortalGivesPlayBackAfterItsTouch()
	{
		using (var session = Field())
		{
			Play(session);
			try
			{
				// A portal answers once five seconds have passed since the last touch.
				EngineLoop.FixedFrameTime = 0.3f;
				Assert.True(EngineLoop.StepUntil(() => Time.time > 5.5f, 100));
				EngineLoop.FixedFrameTime = 0.02f;
				Vector3 start = session.Player.transform.position;
				SceneManager.portalManager.AddNewGraidQuestNextPortal(Ahead(2f), 7, 0, 42);
				FieldSession.Hold(new Vector2(0f, 1f), 3f);
				Assert.True(EngineLoop.StepUntil(() => Vector3.Distance(session.Player.transform.position, start) > 4f, 200));
				Assert.False(SceneManager.invalidGamePlay);
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 10: the player killed on a VS field (the server's hit that leaves no HP) gets that field's
	// death panel (ReturnHomePointDialogControl); its return button asks the server to return the
	// player to the field's entrance.
	[Fact]
	public void PlayerKilledOnAVsFieldReturnsFromItsDeathPanel()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			System.Collections.Generic.Dictionary<int, FieldElement> fields = BattleTests.Fields();
			fields[5] = new FieldElement { field_no = 5, field_jname = "Arena", field_rule = FieldVsRule.VS };
			int channelField = NetManager.inst.channelFieldNo;
			NetManager.inst.channelFieldNo = 5;
			try
			{
				EngineLoop.Step(2);
				session.Server.Push(PacketType.PACKET_TYPE_HITSKILL, (output) =>
				{
					output.WriteByte((byte)PlayerController.inst.seatId);
					output.WriteInt(0);
					output.WriteInt(100);
					output.WriteByte(0);
				});
				ReturnHomePointDialogControl panel = null;
				Assert.True(EngineLoop.StepUntil(() => (panel = UnityEngine.Object.FindObjectOfType<ReturnHomePointDialogControl>()) != null, 2000, 5));
				Assert.True(PlayerController.inst.IsDead);

				panel.OnChildClick(new GameObject("ReturnButton"));
				Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_MOBFIELD_DEADRETURN"), 2000, 5), Log(log));
			}
			finally
			{
				fields.Remove(5);
				NetManager.inst.channelFieldNo = channelField;
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// Job 10: a user raid's portal that the server puts in the field (its command push), walked
	// into, asks whether to join the raid; the raid's "no" gives play back.
	[Fact]
	public void DecliningTheRaidOfAUserRaidPortalGivesPlayBack()
	{
		using (var session = Field())
		{
			Play(session);
			try
			{
				// A portal answers once five seconds have passed since the last touch.
				EngineLoop.FixedFrameTime = 0.3f;
				Assert.True(EngineLoop.StepUntil(() => Time.time > 5.5f, 100));
				EngineLoop.FixedFrameTime = 0.02f;
				Vector3 place = Ahead(3f);
				session.Server.Push(PacketType.PACKET_TYPE_COMMAND, (output) =>
				{
					output.WriteStdString(Module.gxl<string>(3940445249u), false);
					output.WriteStdString(FormattableString.Invariant($"{place.x} {place.y} {place.z} 1 5 1"), true);
				});
				Assert.True(EngineLoop.StepUntil(() => SceneManager.portalManager.Portal.Exists((portal) => portal != null && portal.UserRaidUID == 5), 2000, 5));
				FieldSession.Hold(new Vector2(0f, 1f), 3f);
				YesNoWindowWithFrame ask = null;
				Assert.True(EngineLoop.StepUntil(() => (ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithFrame>()) != null, 2000, 5));
				Assert.True(SceneManager.invalidGamePlay);

				ask.OnChildClick(new GameObject("BtnNo"));
				Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 8 and 12: a skill on the HUD's first shortcut button, let go, starts: the player attacks
	// with it, its cool time runs and its starting place is sent.
	[Fact]
	public void SkillButtonLetGoStartsItsSkill()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				EngineLoop.Step(2);
				var skill = new SkillInstance(new SkillElement { skill_no = 301, cool_time = 30f, skill_motion_no_by_weapon = new int[0], hit_group_no = new int[10] }) { skillitem = new SkillItemElement { skill_item_no = 30 } };
				UGUI.SkillTouchButtonController button = ShortCutManager.m_inst.shortcutControllers[0];
				button.kind = ShortcutKind.Skill;
				button.skillInstance = skill;

				TouchButtonManager.SetNow(TouchButtonManager.ButtonType.ShortCut1);
				EngineLoop.Step();
				Assert.True(EngineLoop.StepUntil(() => !skill.IsReadyInput, 20));
				Assert.True(PlayerController.inst.IsAttacking());
				Assert.Same(skill, PlayerController.inst.LastSkillInstance);
				Assert.InRange(skill.RemainCoolTime, 29f, 30.01f);
				// The place it starts from goes to the server first.
				Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_MOVE_DETAIL"), 200, 5));
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 12: an emotion put on the shortcut bar (from EmotionMenuExec), let go, plays and is sent
	// to the server for the others to see.
	[Fact]
	public void EmotionOnTheBarLetGoIsSentToTheServer()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				EngineLoop.Step(2);
				UGUI.SkillTouchButtonController button = ShortCutManager.m_inst.shortcutControllers[1];
				button.kind = ShortcutKind.Emotion;
				button.emotionElement = new EmotionElement { emotion_no = 4, action_tag_name = string.Empty, motion_type1 = "EMO_WAVE" };

				TouchButtonManager.SetNow(TouchButtonManager.ButtonType.ShortCut2);
				EngineLoop.Step();
				Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_EMOTION_KBN"), 200, 5), Log(log));
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 12: the skill boost put on the shortcut bar, let go, offers the boost of the saved
	// setting, and confirmed asks the server to boost the skills.
	[Fact]
	public void SkillBoostOnTheBarLetGoUsesTheBoost()
	{
		SkillBoostTableData boosts = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData;
		SkillBoostTableElement[] saved = boosts.elements;
		boosts.elements = new[] { new SkillBoostTableElement { id = 1, needJobExp = 500, effectTime = 60, coolTime = 600 } };
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				EngineLoop.Step(2);
				ShortCutManager.m_inst.shortcutControllers[2].kind = ShortcutKind.SkillBoost;

				TouchButtonManager.SetNow(TouchButtonManager.ButtonType.ShortCut3);
				EngineLoop.Step();
				SkillBoost.SkillBoostConfirmUseMenu menu = null;
				Assert.True(EngineLoop.StepUntil(() => (menu = UnityEngine.Object.FindObjectOfType<SkillBoost.SkillBoostConfirmUseMenu>()) != null, 2000, 5));
				menu.OnChildClick(new GameObject("CommandBtn"));
				Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_BOOST_ALL_SKILL"), 2000, 5), Log(log));
			}
			finally
			{
				boosts.elements = saved;
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 11: the HUD's auto-guide button (the main UI's own), tapped, begins the guide-and-quest
	// run from its shipped preset, whose node makes the guide from the quest in progress: with
	// none, the run ends by itself and the button shows it stopped; the server hears the run start
	// and end.
	[Fact]
	public void AutoGuideButtonRunsTheShippedPresetUntilNothingIsLeftToGuide()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			FieldElement field = SceneManager.currentField;
			try
			{
				SceneManager.currentField = new FieldElement { field_no = 1 };
				EngineLoop.Step(2);
				var guide = ((UGUI.MainUI)UIManager.inst.mainUI).GetComponentInChildren<AutoGuideButton>();
				var button = guide.GetComponentInChildren<UnityEngine.UI.Button>();

				button.onClick.Invoke();
				Assert.True(PlayerController.inst.autoGuideController.CheckIsRunning(Torrelix.AutoGuide.AutoGuidePlayerController.AutoType.GuideAndQuest));
				Assert.True(EngineLoop.StepUntil(() => !PlayerController.inst.autoGuideController.IsRunning, 100));
				Assert.True(EngineLoop.StepUntil(() => Log(log).Split("PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS").Length == 3, 2000, 5), Log(log));
				Assert.Equal(0.5f, button.targetGraphic.color.a);
			}
			finally
			{
				SceneManager.currentField = field;
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 9: a tap on an NPC of the field (a click on the HUD's touch screen, which MainUI hands
	// to PlayerController.TapPanel) opens that NPC's service: a plain NPC shows its words.
	[Fact]
	public void TapOnAnNpcOpensItsService()
	{
		using (var session = Field())
		{
			Play(session);
			try
			{
				var element = new NPCElement { npcNo = 10, npcType = (int)NPCType.Normal, name = "Sage", message1 = "Welcome", isPermitLocale = true, position = Ahead(3f) };
				NPCController npc = null;
				SceneManager.npcManager.AddNewNPCStart((added) => npc = (NPCController)added, element);
				Assert.True(EngineLoop.StepUntil(() => npc != null, 200, 5));
				float placed = Time.time;
				Assert.True(EngineLoop.StepUntil(() => Time.time > placed + 0.5f, 200, 5));

				FieldSession.Touch("Sage");
				Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated(), 100));
				Assert.True(SceneManager.invalidGamePlay);
			}
			finally
			{
				UGUI.PagedMessageWindow.DestroyWindow();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// Job 15: a line said in the chat (the remark window's send, after its keyboard) goes to the
	// server and, as the server sends it to everyone but its sender, is filed in the own chat log.
	[Fact]
	public void OwnChatLineIsSentAndShownInTheChatLog()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			EngineLoop.Step(2);
			GameSystem.inst.chatDatas.remarkType = ChatType.SAY;

			GameSystem.inst.remark_window.ChatMessageSend("hello all");
			ChatElement line = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal("hello all", line.message);
			Assert.Equal(1, line.character_id);
			Assert.Equal(ChatType.SAY, line.chat_type.type);
			Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_CHAT"), 200, 5));
			EngineLoop.FixedFrameTime = 0f;
		}
	}
	// Job 8: another player's jump that the server reports (a NetManager push for its seat) is
	// played by that player's own per-frame control: it leaves the ground and lands again.
	[Fact]
	public void OtherPlayersReportedJumpIsPlayed()
	{
		using (var session = Field())
		{
			Play(session);
			try
			{
				EngineLoop.Step(2);
				SeatNo seat = (SeatNo)5;
				Vector3 place = session.Player.transform.position + new Vector3(2f, 0f, 0f);
				int playerNo = 2;
				string name = "Aki";
				int alliance = 0;
				FieldPlayerController other = SceneManager.opcManager.AddNewOPC(ref seat, GameConstants.PlayerType.OtherPlayer, ref place, ref playerNo, ref name, 0, ref alliance);
				EngineLoop.Step(3);
				float ground = other.transform.position.y;

				session.Server.Push(PacketType.PACKET_TYPE_JUMP, (output) =>
				{
					output.WriteByte(5);
					output.WriteJavaFloat(0f);
					output.WriteJavaFloat(1f);
					output.WriteJavaFloat(other.transform.position.x);
					output.WriteJavaFloat(other.transform.position.y);
					output.WriteJavaFloat(other.transform.position.z);
				});
				Assert.True(EngineLoop.StepUntil(() => other.isJumping, 200, 5));
				Assert.True(EngineLoop.StepUntil(() => other.transform.position.y > ground, 20));
				Assert.True(EngineLoop.StepUntil(() => !other.isJumping, 100));
			}
			finally
			{
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
}
