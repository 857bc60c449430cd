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

	// The touch stick held forward walks the player that way and sends where it goes.
	[Fact]
	public void TouchStickWalksThePlayerAndSendsItsPlace()
	{
		using (var session = new FieldSession())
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
	// A stun that the server pushes on the player (its condition, 3 seconds) shows its icon
	// over the player's head, and while it lasts the stick moves the player not and the attack
	// button sends no attack; its time over, its icon goes and the player walks and attacks again. A
	// buff that breaks its weapon (the short buff push) shows its icon. A skill sealed by a condition
	// (2 seconds) shows its icon too, which goes when the seal's time is over.
	[Fact]
	public void PushedStunAndWeaponBreakShowTheirIconsOverThePlayer()
	{
		using (var session = new FieldSession())
		{
			StringWriter log = Play(session);
			try
			{
				int seat = (int)PlayerController.inst.seatId;
				Func<int> icons = () => PlayerController.inst.overheadPanel.iconCtrl.GetComponentsInChildren<UGUI.AtlasImage>(true).Length;
				int before = icons();
				session.Server.Push(PacketType.PACKET_TYPE_CHRCOND, (output) =>
				{
					output.WriteByte(seat);
					// stun, poison, sleep, sick and silence
					foreach (float rest in new[] { 3f, 0f, 0f, 0f, 0f })
					{
						output.WriteJavaFloat(rest);
					}
				});
				Assert.True(EngineLoop.StepUntil(() => icons() == before + 1, 500, 5), "icons " + icons());
				float stunned = Time.time;
				foreach (bool stun in new[] { true, false })
				{
					Vector3 start = session.Player.transform.position;
					Coroutine hold = FieldSession.Hold(new Vector2(0f, 1f), 0.5f);
					Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(hold), 100));
					float moved = Vector3.Distance(start, session.Player.transform.position);
					Assert.True(stun ? moved < 0.01f : moved > 1f, "moved " + moved);
					lock (log) log.GetStringBuilder().Clear();
					FieldSession.Press("_skillButtons3", 0.1f);
					Assert.Equal(!stun, EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_INVOKESKILL"), 50, 5));
					// the stun's time over, its icon gone
					Assert.True(!stun || EngineLoop.StepUntil(() => icons() == before, 500, 5) && Time.time - stunned >= 3f, "icons " + icons());
				}
				session.Server.Push(PacketType.PACKET_TYPE_CHRBUF_MIN, (output) =>
				{
					output.WriteByte(seat);
					// speed, attack and cast speeds, no hiding, charge, range and collision rates
					for (int i = 0; i < 6; i++)
					{
						output.WriteJavaFloat(0f);
					}
					output.WriteBool(false);
					for (int i = 0; i < 6; i++)
					{
						output.WriteJavaFloat(0f);
					}
					output.WriteByte(0);
					// the weapon's rate down by half for 30 seconds, the armour's as it is
					foreach (float value in new[] { 30f, -0.5f, 0f, 0f })
					{
						output.WriteJavaFloat(value);
					}
				});
				Assert.True(EngineLoop.StepUntil(() => icons() == before + 1, 500, 5), "icons " + icons());
				session.Server.Push(PacketType.PACKET_TYPE_CHRCOND, (output) =>
				{
					output.WriteByte(seat);
					// no stun, poison, sleep, sick or silence
					for (int i = 0; i < 5; i++)
					{
						output.WriteJavaFloat(0f);
					}
					output.WriteByte(seat >> 8);
					// no resistance; one skill sealed for 2 seconds; no anti-heal
					output.WriteJavaFloat(0f);
					output.WriteInt(1);
					output.WriteInt(101);
					output.WriteJavaFloat(2f);
					output.WriteJavaFloat(0f);
				});
				Assert.True(EngineLoop.StepUntil(() => icons() == before + 2, 500, 5), "icons " + icons());
				Assert.True(EngineLoop.StepUntil(() => icons() == before + 1, 500, 5), "icons " + icons());
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	/// <summary>
	/// The login to a shipped field that the server moves the player to.
	/// </summary>
	internal sealed class MapLogin : IDisposable
	{
		readonly int fieldNo;

		public MapLogin(int fieldNo)
		{
			this.fieldNo = fieldNo;
		}

		/// <summary>True once the login has entered the field and loaded its map (the player landed on it).</summary>
		public bool Entered()
		{
			bool entered = EngineLoop.StepUntil(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
				&& SceneManager.currentField == FieldData.Instance().find(fieldNo) && NetManager.inst.channelFieldNo == fieldNo, 2000, 5);
			if (entered)
			{
				FieldSession.Landed();
			}
			return entered;
		}

		public void Dispose()
		{
		}
	}

	// Where the camera looks, the metres given ahead of the player on the ground (the touch stick
	// held forward walks that way).
	internal static Vector3 Ahead(float metres)
	{
		Vector3 forward = Camera.main.transform.forward;
		forward.y = 0f;
		return PlayerController.inst.transform.position + forward.normalized * metres;
	}

	// Walks the player with the stick held forward into the portal ahead of it, once five seconds
	// have passed since the last touch (a portal answers no sooner), until the touch has done what
	// is waited for.
	static void WalkIntoPortal(Func<bool> touched)
	{
		EngineLoop.FixedFrameTime = 0.3f;
		Assert.True(EngineLoop.StepUntil(() => Time.time > 5.5f, 100));
		EngineLoop.FixedFrameTime = 0.02f;
		FieldSession.Hold(new Vector2(0f, 1f), 3f);
		Assert.True(EngineLoop.StepUntil(touched, 200, 5));
	}

	// The field entry as the server gives it (MobfieldInResponse, as the stand-in's own: success, its
	// port, the character's field, seat 1 at the field's origin), with a portal to field 40 two metres
	// ahead of where the player stands (the stick held forward walks that way).
	static void PortalAhead(GameServer.Server server)
	{
		server.Answer(PacketType.PACKET_TYPE_MOBFIELD_IN, (request) =>
		{
			request.ReadBool();
			request.ReadBool();
			server.Account.Channel = request.ReadInt();
			int playerNo = request.ReadInt();
			server.Account.LoginNo = playerNo != 0 ? playerNo : server.Account.LoginNo;
			int fieldNo = server.Account.FieldNo;
			return (output) =>
			{
				output.WriteByte((int)MapApiResult.Success);
				output.WriteInt(server.Account.Port);
				output.WriteBool(false);
				output.WriteInt(fieldNo);
				output.WriteInt(fieldNo);
				output.WriteShort(1);
				for (int i = 0; i < 6; i++)
				{
					output.WriteJavaFloat(0f);
				}
				output.WriteBool(false);
				// one portal: its number, place, the place it puts the player and its field
				output.WriteByte(1);
				output.WriteInt(1);
				foreach (float at in new[] { 0f, 0f, 2f, 0f, 0f, 0f })
				{
					output.WriteJavaFloat(at);
				}
				output.WriteInt(40);
				for (int i = 0; i < 4; i++)
				{
					output.WriteBool(false);
				}
			};
		});
	}

	// The portal that the field entry places, walked into with the stick, asks the server
	// to move the player to the portal's field (its command), and the server's move ends in the
	// login to that field; a server busy at the next field's entry ends the login after six tries.
	[Fact]
	public void WalkingIntoTheFieldEntrysPortalTakesThePlayerToItsField()
	{
		using (var session = new FieldSession(PortalAhead))
		{
			StringWriter log = Play(session);
			try
			{
				using (var login = new MapLogin(40))
				{
					WalkIntoPortal(() => Log(log).Contains("PACKET_TYPE_COMMAND"));
					Assert.True(login.Entered(), Log(log));
					// A server busy at the next field's entry is asked six times, a second apart; then
					// the login gives up and tells the player.
					int asked = 0;
					session.Server.Answer(PacketType.PACKET_TYPE_MOBFIELD_IN, (request) =>
					{
						System.Threading.Interlocked.Increment(ref asked);
						return (output) => { output.WriteByte((int)MapApiResult.Busy); output.WriteInt(session.Server.Port); output.WriteBool(false); };
					});
					session.MoveTo(1);
					EngineLoop.FixedFrameTime = 0.3f;
					Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null, 400, 5), "asked " + asked);
					Assert.Equal(6, asked);
				}
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// In the tutorial (the mine, whose field scene holds its manager), the field entry's
	// portal walked into holds play and asks; yes takes the player to the portal's field, and play
	// comes back.
	[Fact]
	public void TutorialPortalAsksAndYesTakesThePlayerToItsField()
	{
		// A player new to the tutorial (its steps done are kept in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession(PortalAhead))
		{
			StringWriter log = Play(session);
			try
			{
				using (TutorialTests.EnterTheMine(session))
				using (var login = new MapLogin(40))
				{
					// The tutorial's message on coming into the mine, read.
					Skip();
					WalkIntoPortal(() => UnityEngine.Object.FindObjectOfType<YesNoWindow>() != null);
					Assert.True(SceneManager.invalidGamePlay);

					CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK");
					Assert.True(login.Entered(), Log(log));
					Assert.False(SceneManager.invalidGamePlay);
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

	// On a VS field that the server moves the player to, the server's hit that leaves no HP
	// kills the player and shows that field's death panel (ReturnHomePointDialogControl); its
	// return button asks the server to return the player to the field's entrance.
	[Fact]
	public void PlayerKilledOnAVsFieldReturnsFromItsDeathPanel()
	{
		using (var session = Field())
		{
			StringWriter log = Play(session);
			try
			{
				using (var login = new MapLogin(5))
				{
					session.MoveTo(5);
					Assert.True(login.Entered(), Log(log));
					session.Server.Push(PacketType.PACKET_TYPE_HITSKILL, (output) =>
					{
						output.WriteByte((byte)PlayerController.inst.seatId);
						output.WriteInt(0);
						output.WriteInt(100);
						output.WriteByte(0);
					});
					CharacterTests.Tap<ReturnHomePointDialogControl>("ReturnButton", (panel) =>
					{
						// The panel tells of the defeat, its button of the surrender, and its count-down the
						// seconds left of the VS field's 180.
						Assert.Equal("You were defeated.", panel.transform.Find("Message").GetComponent<UILabel>().text);
						Assert.Equal("Surrender", panel.transform.Find("ReturnButton/ReviveButton").GetComponent<UILabel>().text);
						UILabel count = panel.transform.Find("MessageRemainTime").GetComponent<UILabel>();
						Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(count.text), 200));
						System.Text.RegularExpressions.Match seconds = System.Text.RegularExpressions.Regex.Match(count.text, "^Back to the field in ([0-9]+) seconds$");
						Assert.True(seconds.Success, count.text);
						Assert.InRange(int.Parse(seconds.Groups[1].Value), 170, 180);
					});
					Assert.True(PlayerController.inst.IsDead);
					Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_MOBFIELD_DEADRETURN"), 2000, 5), Log(log));
				}
			}
			finally
			{
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// A user raid's portal that the server puts in the field (its command push), walked
	// into, asks whether to join the raid; the raid's "no" gives play back.
	[Fact]
	public void DecliningTheRaidOfAUserRaidPortalGivesPlayBack()
	{
		using (var session = new FieldSession())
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
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithFrame>() != null, 2000, 5));
				Assert.True(SceneManager.invalidGamePlay);

				CharacterTests.Tap<YesNoWindowWithFrame>("BtnNo");
				Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}
	// The HUD's auto-hunt button (the main UI's own, shown on field 1, which allows the
	// hunt), tapped, begins the hunt from its shipped preset: the player goes for the slime that the
	// server reports near it and attacks it; the server hears the run start and the attack.
	[Fact]
	public void AutoHuntButtonAttacksTheMonsterNearThePlayer()
	{
		using (var session = new FieldSession())
		{
			StringWriter log = Play(session);
			try
			{
				AnswerSlime(session.Server);
				FieldSession.Press("AutoHuntButton");
				Assert.True(PlayerController.inst.autoGuideController.CheckIsRunning(Torrelix.AutoGuide.AutoGuidePlayerController.AutoType.Hunt));
				// The server reports the slime's place again and again, as it does while it stands near.
				Vector3 place = Ahead(4f);
				int frames = 0;
				Assert.True(EngineLoop.StepUntil(() =>
				{
					if (frames++ % 20 == 0)
					{
						ReportSlime(session.Server, place);
					}
					return Log(log).Contains("PACKET_TYPE_INVOKESKILL");
				}, 3000, 5), Log(log));
				Assert.Contains("PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS", Log(log));
				Assert.True(PlayerController.inst.autoGuideController.IsRunning);
			}
			finally
			{
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// The slime at seat 101: its info, which the client asks for its seat.
	static void AnswerSlime(GameServer.Server server)
	{
		server.Answer(PacketType.PACKET_TYPE_CHRINFO, (request) =>
		{
			int seat = request.ReadByte();
			server.Push(PacketType.PACKET_TYPE_MOBINFO, (output) =>
			{
				output.WriteByte(seat);
				output.WriteInt(500);
				output.WriteJavaFloat(1f);
				output.WriteJavaFloat(1f);
				output.WriteJavaFloat(1f);
				output.WriteByte((int)GameConstants.TeamType.NONE);
				output.WriteByte(100);
				output.WriteShort(5);
			});
			return null;
		});
	}

	// The slime's place, as the server reports it while it stands near.
	static void ReportSlime(GameServer.Server server, Vector3 place)
	{
		server.Push(PacketType.PACKET_TYPE_MOVE_POS, (output) =>
		{
			output.WriteByte(101);
			output.WriteJavaFloat(place.x);
			output.WriteJavaFloat(place.y);
			output.WriteJavaFloat(place.z);
		});
	}

	// The slime hunt taken from the quest board (the board then closed by the detail's
	// cancel and the board's close button), the HUD's auto-guide button follows the shipped guide
	// line (the hunt to be cleared) to the hunt's monster: the server hears the run start, and the
	// player walks towards the slime that the server reports near it.
	[Fact]
	public void AutoGuideButtonWalksToTheMonsterOfTheQuestTakenFromTheBoard()
	{
		using (var session = new FieldSession())
		{
			StringWriter log = Play(session);
			try
			{
				AnswerSlime(session.Server);
				QuestTests.Take(session, QuestTests.OpenTheBoard(), 3);
				// the quest taken is the one in progress once the server has listed it
				Assert.True(EngineLoop.StepUntil(() => SceneManager.questProgressManager.progressQuestId == 3, 200, 5));
				// the detail's cancel, once it answers, shows the board again
				Assert.True(EngineLoop.StepUntil(() => Taps.Press("hidden220890470") && UnityEngine.Object.FindObjectOfType<QuestOrderCategoryMenu>() != null, 200, 5));
				EngineLoop.Step(10);
				FieldSession.Press("bt_close_1");
				Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 200, 5));
				Vector3 place = Ahead(4f);
				int frames = 0;
				Assert.True(EngineLoop.StepUntil(() => { ReportSlime(session.Server, place); return ++frames > 20 && Array.Exists(UnityEngine.Object.FindObjectsOfType<FieldPlayerController>(), (each) => each.IsMob && each.monster != null); }, 400, 5));
				float start = Vector3.Distance(PlayerController.inst.transform.position, place);
				// the guide lines remade after the board closed
				Assert.True(EngineLoop.StepUntil(() => !GameSystem.inst.guideLineManager.IsUpdating, 200, 5));
				FieldSession.Press("AutoGuideButton");
				Assert.True(EngineLoop.StepUntil(() =>
				{
					if (frames++ % 5 == 0)
					{
						ReportSlime(session.Server, place);
					}
					// a run that finds no monster at its start ends at once: pressed again, as a player does
					if (frames % 50 == 0 && !PlayerController.inst.autoGuideController.IsRunning)
					{
						Taps.Press("AutoGuideButton");
					}
					return Vector3.Distance(PlayerController.inst.transform.position, place) < start - 1f;
				}, 1000, 1), Log(log));
				Assert.Contains("PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS", Log(log));
			}
			finally
			{
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// A first login's shortcut bar on the HUD holds the wave, the attack, the jump
	// and the step; each button held a moment and let go sends its request (the attack's skill
	// through the session that logged in).
	[Fact]
	public void ShortcutBarsWaveAttackJumpAndStepEachSendTheirRequest()
	{
		using (var session = new FieldSession())
		{
			StringWriter log = Play(session);
			try
			{
				// the bar's buttons in their places: the wave first, the attack, jump and step last
				var requests = new[] { (0, "PACKET_TYPE_EMOTION_KBN"), (3, "PACKET_TYPE_INVOKESKILL"), (4, "PACKET_TYPE_JUMP"), (5, "PACKET_TYPE_ROLLING") };
				foreach ((int place, string request) in requests)
				{
					// the last action over (a wave, an attack's motion, a landing)
					EngineLoop.Step(100);
					FieldSession.Press("_skillButtons" + place, 0.1f);
					Assert.True(EngineLoop.StepUntil(() => Log(log).Contains(request), 200, 5), request + " not sent: " + Log(log));
				}
			}
			finally
			{
				TouchButtonManager.Reset();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// Two other players and two monsters that the server reports near the player (their
	// moves, then the info the client asks for their seats: a player's up to the field's capacity,
	// else a monster's, the slime) are shown, each with its own level and HP (a monster's on its
	// overhead bar and name); a reported jump of one of the players is played.
	[Fact]
	public void ReportedPlayersAndMonstersAreShownWithTheirOwnLevelAndHp()
	{
		using (var session = new FieldSession())
		{
			Play(session);
			try
			{
				var levelAndHp = new System.Collections.Generic.Dictionary<int, (int level, int hp)> { [2] = (12, 80), [3] = (34, 50), [101] = (5, 70), [102] = (7, 40) };
				session.Server.Answer(PacketType.PACKET_TYPE_CHRINFO, (request) =>
				{
					int seat = request.ReadByte();
					(int level, int hp) = levelAndHp[seat];
					if (seat > 100)
					{
						session.Server.Push(PacketType.PACKET_TYPE_MOBINFO, (output) =>
						{
							output.WriteByte(seat);
							output.WriteInt(500);
							output.WriteJavaFloat(1f);
							output.WriteJavaFloat(1f);
							output.WriteJavaFloat(1f);
							output.WriteByte((int)GameConstants.TeamType.NONE);
							output.WriteByte(hp);
							output.WriteShort(level);
						});
						return null;
					}
					return (output) =>
					{
						output.WriteByte(seat);
						output.WriteStdString("Player" + seat, false);
						for (int i = 0; i < 5; i++)
						{
							output.WriteByte(1);
						}
						output.WriteInt(seat);
						output.WriteShort(level);
						output.WriteInt(0);
						output.WriteStdString(string.Empty, false);
						output.WriteByte(0);
						output.WriteJavaFloat(1f);
						output.WriteByte(hp);
					};
				});
				// The server reports each one's place again and again, as it does while they stand
				// near (a monster whose model is still loading is asked for again).
				int frames = 0;
				FieldPlayerController[] shown = new FieldPlayerController[4];
				Assert.True(EngineLoop.StepUntil(() =>
				{
					if (frames++ % 20 == 0)
					{
						int n = 0;
						foreach (int seat in levelAndHp.Keys)
						{
							Vector3 place = new Vector3(-3f + 2f * n++, 0f, 6f);
							session.Server.Push(PacketType.PACKET_TYPE_MOVE_POS, (output) =>
							{
								output.WriteByte(seat);
								output.WriteJavaFloat(place.x);
								output.WriteJavaFloat(place.y);
								output.WriteJavaFloat(place.z);
							});
						}
					}
					shown = new[] { SceneManager.opcManager.GetOPCBySeatId((SeatNo)2), SceneManager.opcManager.GetOPCBySeatId((SeatNo)3),
						SceneManager.mobManager.GetMobBySeatId((SeatNo)101), SceneManager.mobManager.GetMobBySeatId((SeatNo)102) };
					return Array.TrueForAll(shown, each => each != null && each.overheadPanel != null);
				}, 2000, 5), string.Join(", ", Array.ConvertAll(shown, each => each == null ? "none" : each.name)));
				EngineLoop.Step(5);
				int i = 0;
				foreach ((int level, int hp) in levelAndHp.Values)
				{
					FieldPlayerController each = shown[i++];
					Assert.Equal(level, each.stBaseLevel);
					Assert.Equal(hp, each.stHpRate);
					if (each.IsMob)
					{
						// a monster's bar shows its HP (two gauges, each holding half) and its name its level
						UnityEngine.UI.Image[] gauges = each.overheadPanel.lifebar.GetComponentsInChildren<UnityEngine.UI.Image>(true);
						Assert.Equal(hp / 100f, (Array.Find(gauges, image => image.name == "gauge1").fillAmount + Array.Find(gauges, image => image.name == "gauge2").fillAmount) / 2f, 3);
						Assert.Equal("Slime (" + level + ")", Array.Find(each.overheadPanel.lifebar.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.name == "nameLabel").text);
					}
				}

				// The first player's jump, which the server reports with its place (the reports that
				// keep a player on the field, which lets go of one unreported for a second), rises and
				// lands again; the server reports it again and again until a jump is seen.
				Vector3 ground = shown[0].transform.position;
				FieldPlayerController jumper = null;
				float top = 0f;
				frames = 0;
				Assert.True(EngineLoop.StepUntil(() =>
				{
					if (frames++ % 20 == 0)
					{
						session.Server.Push(PacketType.PACKET_TYPE_MOVE_POS, (output) =>
						{
							output.WriteByte(2);
							output.WriteJavaFloat(ground.x);
							output.WriteJavaFloat(ground.y);
							output.WriteJavaFloat(ground.z);
						});
						session.Server.Push(PacketType.PACKET_TYPE_JUMP, (output) =>
						{
							output.WriteByte(2);
							output.WriteJavaFloat(0f);
							output.WriteJavaFloat(1f);
							output.WriteJavaFloat(ground.x);
							output.WriteJavaFloat(ground.y);
							output.WriteJavaFloat(ground.z);
						});
					}
					FieldPlayerController other = SceneManager.opcManager.GetOPCBySeatId((SeatNo)2);
					if (other != null && other.isJumping)
					{
						top = other == jumper ? Math.Max(top, other.transform.position.y - ground.y) : 0f;
						jumper = other;
					}
					return other != null && other == jumper && !other.isJumping && top > 0.01f;
				}, 2000, 5), "top " + top);
			}
			finally
			{
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// The shown paged message window, closed by its skip button.
	internal static void Skip()
	{
		Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated(), 200));
		Assert.True(Taps.Press("skipButton"));
		Assert.False(UGUI.PagedMessageWindow.IsCreated());
	}

	// The text that the shown paged message window's part of that name shows.
	internal static string PagedText(string part)
	{
		UGUI.PagedMessageWindow window = UnityEngine.Object.FindObjectOfType<UGUI.PagedMessageWindow>();
		return Array.Find(window.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.name == part).text;
	}

	// A tap on the guide that the field entry placed (a click on the HUD's touch screen,
	// which MainUI hands to PlayerController.TapPanel) shows its name and words in the paged message
	// window, with its skip button, and holds play; closing the window gives play back.
	[Fact]
	public void TappedGuideShowsItsWordsAndGivesPlayBackWhenClosed()
	{
		using (var session = new FieldSession())
		{
			Play(session);
			try
			{
				FieldSession.Touch("Guide");
				Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated(), 100));
				Assert.True(SceneManager.invalidGamePlay);
				Assert.Equal("Guide", PagedText("npcNameText"));
				Assert.Equal("Welcome to the meadow.", PagedText("messageText"));
				Assert.Equal("Skip", PagedText("skipButtonText"));

				Skip();
				Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			}
			finally
			{
				UGUI.PagedMessageWindow.DestroyWindow();
				EngineLoop.FixedFrameTime = 0f;
			}
		}
	}

	// The Guild Garage Keeper, walked to and touched, opens the guild garage, whose
	// deposit panel reads the equipment of a player who wears an item in nine of the ten slots (the
	// server's equip list, every block of it, and the bag that holds them): it lists the bag, the
	// worn items among it under their names, the empty slot as none, and its weapons under their
	// category, and nothing throws.
	[Fact]
	public void GuildGarageKeeperOpensTheGarageOnTheWornItemsWithNoException()
	{
		// right hand, left hand, head, top, under, two accessories, the jewel, two more accessories
		int[] worn = { 1001, 5204, 5201, 5001, 5202, 5203, 5203, 6401, 5203, 5203 };
		var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag>();
		for (int slot = 0; slot < worn.Length; slot++)
		{
			bag.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = 301 + slot, itemNo = worn[slot], itemCount = 1 });
		}
		var exceptions = new System.Collections.Generic.List<string>();
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) { lock (exceptions) { exceptions.Add(text + "\n" + stack); } } };
		using (var session = new FieldSession((server) =>
		{
			server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			ItemTests.AnswerItemDetails(server, 301);
			server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (output) =>
			{
				// the seven first slots, four avatar slots, the jewel, three avatar slots, both
				// accessory capacities and the two last slots of each list
				foreach (long uid in new[] { 301L, 302L, 303L, 304L, 305L, 306L, 307L, 0L, 0L, 0L, 0L, 308L, 0L, 0L, 0L })
				{
					output.WriteLongLong(uid);
				}
				output.WriteInt(2);
				output.WriteInt(0);
				foreach (long uid in new[] { 309L, 0L, 0L, 0L })
				{
					output.WriteLongLong(uid);
				}
			});
		}))
		{
			Application.logMessageReceived += onLog;
			try
			{
				FieldSession.Visit("Guild Garage Keeper");
				GuildGarageBar[] listed = null;
				Assert.True(EngineLoop.StepUntil(() => (listed = Array.FindAll(UnityEngine.Object.FindObjectsOfType<GuildGarageBar>(), (bar) => bar.m_garageKind == GuildGarageInputExec.GarageKind.Deposit)).Length == worn.Length, 2000, 5));
				EngineLoop.Step(20);
				Assert.Contains(listed, (bar) => bar.m_itemInfo.m_itemName == "Wooden Shield");
				Assert.All(GuildGarageManager.m_inst.m_equipElementData, (slot) => Assert.Equal(slot.uniqueID > 0, slot.itemInfo != null));
				// Its category button, tapped twice, lists the weapons alone.
				FieldSession.Press("hidden1201006557");
				FieldSession.Press("hidden1201006557");
				Assert.True(EngineLoop.StepUntil(() => (listed = Array.FindAll(UnityEngine.Object.FindObjectsOfType<GuildGarageBar>(), (bar) => bar.m_garageKind == GuildGarageInputExec.GarageKind.Deposit)).Length > 0 && Array.TrueForAll(listed, (bar) => bar.m_itemInfo.m_itemKind == 2), 2000, 5));
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
			Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
		}
	}
}
