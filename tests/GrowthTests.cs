using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Character growth: the skill, job, pet and hair salon screens opened as the menu or their NPC
/// opens them, on a session with the stand-in game server.
/// </summary>
[Collection("Engine")]
public class GrowthTests
{
	/// <summary>
	/// Skills: the menu's skill entry opens the skill window, which lists the skills the
	/// server says the player has learned, the one recharging with its state, and the skills
	/// learned through a slot after them.
	/// </summary>
	[Fact]
	public void SkillEntryListsTheLearnedSkills()
	{
		using (var session = new MenuSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (output) =>
			{
				output.WriteInt(1);
				output.WriteShort(2);
				output.WriteInt(101);
				output.WriteBool(false);
				output.WriteInt(102);
				output.WriteBool(true);
				output.WriteBool(true);
				output.WriteInt(3000);
				output.WriteShort(1);
				output.WriteInt(201);
				output.WriteShort(0);
				output.WriteShort(0);
			});
			session.AnswerStatus(1);
			session.Open(MainMenuExec.UIManagerKind.SKILL);
			Assert.True(EngineLoop.StepUntil(() => SkillWindowManager.m_inst != null && SkillWindowManager.m_inst.LearnSkills.Length == 3, 2000, 5));

			Assert.Equal(new[] { 101, 102, 201 }, Array.ConvertAll(SkillWindowManager.m_inst.LearnSkills, (skill) => skill.skillitem_no));
			Assert.Equal(102, SkillWindowManager.m_inst.RefreshSkill.Value.skillitem_no);
			Assert.False(UIManager.MainUIVisible);
			// Its help button opens the shipped help book in the window's place.
			SkillMenuWindow window = UnityEngine.Object.FindObjectOfType<SkillMenuWindow>();
			FieldSession.Press("HelpButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<HelpContentExec>() != null && !window.gameObject.activeSelf, 2000, 5));
		}
	}

	/// <summary>
	/// Skills: in the skill window the fighter's tree lists Guard; learning it from its
	/// detail (whose learn button shows for a skill with a next level), confirmed, sends its number,
	/// and the window then holds it as learned from the server's reloaded list.
	/// </summary>
	[Fact]
	public void SkillDetailLearnsTheChosenSkill()
	{
		using (var session = new MenuSession())
		{
			int learned = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN, (request) =>
			{
				learned = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// The learned skills: none until the server has taught one.
			session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (request) => (output) =>
			{
				output.WriteInt(1);
				output.WriteShort((short)(learned == 0 ? 0 : 1));
				if (learned != 0)
				{
					output.WriteInt(learned);
					output.WriteBool(false);
				}
				output.WriteShort(0);
				output.WriteShort(0);
			});
			session.AnswerStatus(1);
			session.Open(MainMenuExec.UIManagerKind.SKILL);
			SkillItemBar guard = null;
			Assert.True(EngineLoop.StepUntil(() => (guard = Array.Find(UnityEngine.Object.FindObjectsOfType<SkillItemBar>(), (bar) => bar.gameObject.activeSelf && bar.Element != null && bar.Element.skill_item_no == 111)) != null, 2000, 5));
			Assert.False(SkillWindowManager.m_inst.GetIsLearn(111));

			Taps.Press(guard.gameObject);
			// The detail's learn or level-up button tapped (its click relay), shown for a skill with a next level.
			FieldSession.Press("SkillDetailWindow_LevelUpButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			// A skill not marked active takes no shortcut, which the window says once it is learned.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null, 2000, 5));

			Assert.Equal(111, learned);
			Assert.True(SkillWindowManager.m_inst.GetIsLearn(111));
		}
	}

	/// <summary>
	/// Skill level-up: the detail of a learned skill (Guard) offers its next level; the
	/// level-up window's learn button, confirmed, sends that level when the player's job exp (the
	/// server's status) covers its cost, and sends nothing when it falls one short.
	/// </summary>
	[Fact]
	public void LearnedSkillLevelsUpAndIsRefusedShortOfJobExp()
	{
		foreach (int jobExp in new[] { 50, 49 })
		{
			using (var session = new MenuSession())
			{
				int learned = 0;
				session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN, (request) =>
				{
					learned = request.ReadInt();
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});
				// Guard is learned.
				session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (output) =>
				{
					output.WriteInt(1);
					output.WriteShort(1);
					output.WriteInt(111);
					output.WriteBool(false);
					output.WriteShort(0);
					output.WriteShort(0);
				});
				session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 0, jobExp));
				session.Open(MainMenuExec.UIManagerKind.SKILL);
				SkillItemBar guard = null;
				Assert.True(EngineLoop.StepUntil(() => (guard = Array.Find(UnityEngine.Object.FindObjectsOfType<SkillItemBar>(), (bar) => bar.gameObject.activeSelf && bar.Element != null && bar.Element.skill_item_no == 111)) != null, 2000, 5));
				Assert.True(SkillWindowManager.m_inst.GetIsLearn(111));

				Taps.Press(guard.gameObject);
				// The detail's learn or level-up button tapped (its click relay).
				Taps.Press(CharacterTests.Part(UnityEngine.Object.FindObjectOfType<SkillDetailWindow>(), "SkillDetailWindow_LevelUpButton"));
				// The level-up's back button closes it and gives the detail back, which offers it again.
				CharacterTests.Tap<SkillLevelUpWindow>("BackButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SkillLevelUpWindow>() == null && UnityEngine.Object.FindObjectOfType<SkillDetailWindow>().gameObject.activeInHierarchy, 2000, 5));
				Taps.Press(CharacterTests.Part(UnityEngine.Object.FindObjectOfType<SkillDetailWindow>(), "SkillDetailWindow_LevelUpButton"));
				CharacterTests.Tap<SkillLevelUpWindow>("LearnButton");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				EngineLoop.Step(20);

				Assert.Equal(jobExp >= 50 ? 112 : 0, learned);
			}
		}
	}

	/// <summary>
	/// Skill branch: the detail of a healer's learned Heal offers its two shipped second
	/// levels in the branch window; the second one chosen, learned and confirmed, is the one sent.
	/// </summary>
	[Fact]
	public void LearnedSkillBranchesAndLearnsTheChosenBranch()
	{
		using (var session = new MenuSession())
		{
			int learned = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN, (request) =>
			{
				learned = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// Heal is learned.
			session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (output) =>
			{
				output.WriteInt(1);
				output.WriteShort(1);
				output.WriteInt(102);
				output.WriteBool(false);
				output.WriteShort(0);
				output.WriteShort(0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(2, 0, 100));
			session.Open(MainMenuExec.UIManagerKind.SKILL);
			SkillItemBar heal = null;
			Assert.True(EngineLoop.StepUntil(() => (heal = Array.Find(UnityEngine.Object.FindObjectsOfType<SkillItemBar>(), (bar) => bar.gameObject.activeSelf && bar.Element != null && bar.Element.skill_item_no == 102)) != null, 2000, 5));
			Taps.Press(heal.gameObject);
			// The detail's learn or level-up button tapped (its click relay).
			Taps.Press(CharacterTests.Part(UnityEngine.Object.FindObjectOfType<SkillDetailWindow>(), "SkillDetailWindow_LevelUpButton"));
			SkillBranchWindow branch = null;
			SkillItemBar[] offered = null;
			Assert.True(EngineLoop.StepUntil(() => (branch = UnityEngine.Object.FindObjectOfType<SkillBranchWindow>()) != null
				&& (offered = branch.GetComponentsInChildren<SkillItemBar>()).Length == 2, 2000, 5));
			Assert.Equal(new[] { 103, 104 }, Array.ConvertAll(offered, (bar) => bar.Element.skill_item_no));
			// The branch window's title reads; its back button closes it and gives the detail back, which offers it again.
			Assert.Equal("Choose a Branch", Label(branch, "m_TitleLabel"));
			CharacterTests.Tap<SkillBranchWindow>("BackButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SkillBranchWindow>() == null && UnityEngine.Object.FindObjectOfType<SkillDetailWindow>().gameObject.activeInHierarchy, 2000, 5));
			Taps.Press(CharacterTests.Part(UnityEngine.Object.FindObjectOfType<SkillDetailWindow>(), "SkillDetailWindow_LevelUpButton"));
			Assert.True(EngineLoop.StepUntil(() => (branch = UnityEngine.Object.FindObjectOfType<SkillBranchWindow>()) != null
				&& (offered = branch.GetComponentsInChildren<SkillItemBar>()).Length == 2, 2000, 5));

			Taps.Press(offered[1].gameObject);
			CharacterTests.Tap<SkillLevelUpWindow>("LearnButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => learned != 0, 2000, 5));

			Assert.Equal(104, learned);
		}
	}

	/// <summary>
	/// Skill boost: a skill's detail in the skill window shows the boost's shipped
	/// settings on its bar; the last one chosen there, its boost button confirmed, is the setting
	/// the server is asked to boost with, and the window says the boost has begun.
	/// </summary>
	[Fact]
	public void SkillDetailBoostsWithTheSettingChosenOnItsBar()
	{
		using (var session = new MenuSession())
		{
			int boosted = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_BOOST_ALL_SKILL, (request) =>
			{
				boosted = request.ReadByte();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(0);
				};
			});
			session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (output) =>
			{
				output.WriteInt(1);
				output.WriteShort(1);
				output.WriteInt(111);
				output.WriteBool(false);
				output.WriteShort(0);
				output.WriteShort(0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 0, 100));
			session.Open(MainMenuExec.UIManagerKind.SKILL);
			SkillItemBar guard = null;
			Assert.True(EngineLoop.StepUntil(() => (guard = Array.Find(UnityEngine.Object.FindObjectsOfType<SkillItemBar>(), (bar) => bar.gameObject.activeSelf && bar.Element != null && bar.Element.skill_item_no == 111)) != null, 2000, 5));
			Taps.Press(guard.gameObject);
			SkillDetailWindow detail = null;
			Assert.True(EngineLoop.StepUntil(() => (detail = UnityEngine.Object.FindObjectOfType<SkillDetailWindow>()) != null, 2000, 5));
			// The setting bar moved to its end: the third setting, 90 seconds.
			detail.GetComponentInChildren<UISlider>(true).sliderValue = 1f;
			Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.Value_Casting_unit), 90), Label(detail, "m_SkillBoostEffectTimeLabel"));
			// The boost button tapped (its click relay).
			Taps.Press(CharacterTests.Part(detail, "SkillDetailWindow_SkillBoostButton"));
			CharacterTests.Tap<SkillBoost.SkillBoostConfirmUseMenu>("CommandBtn");
			OkWindowExec begun = null;
			Assert.True(EngineLoop.StepUntil(() => (begun = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));

			Assert.Equal(3, boosted);
			Assert.Equal(StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_START), begun.transform.Find("m_MessageLbel").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// Status-up: the status window's status-up button, with the three points the server's
	/// status gives, opens the status-up window on the shipped cap, its bars shown; STR's plus takes
	/// two, VIT's one and, none left, a further plus is refused; OK and the status window's apply
	/// send STR + 2 and VIT + 1.
	/// </summary>
	[Fact]
	public void StatusUpAppliesThePointsAndRefusesOneNotLeft()
	{
		using (var session = new MenuSession())
		{
			short[] applied = null;
			session.Server.Answer(PacketType.PACKET_TYPE_STATUSAPPLY, (request) =>
			{
				applied = new[] { request.ReadShort(), request.ReadShort(), request.ReadShort(), request.ReadShort(), request.ReadShort() };
				return (output) => output.WriteByte(1);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, statusPoints: 3));
			session.Open(MainMenuExec.UIManagerKind.STATUS);
			// (the window takes taps once it has its bag and pets from the server: the HUD hidden)
			Assert.True(EngineLoop.StepUntil(() => !UIManager.MainUIVisible, 2000, 5));
			FieldSession.Press(Module.gxp<string>(484100802u));
			StatusUpWindow up = null;
			Assert.True(EngineLoop.StepUntil(() => (up = UnityEngine.Object.FindObjectOfType<StatusUpWindow>()) != null && up.gameObject.activeInHierarchy, 2000, 5));
			EngineLoop.Step(2);
			Assert.Equal(120, up.STATUS_CAP);

			// Its close button (its label "Cancel") goes back to the status window, whose status-up opens it again.
			Assert.Equal("Cancel", Taps.Shown("CloseButton").GetComponentInChildren<UILabel>().text);
			FieldSession.Press("CloseButton");
			Assert.True(!up.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<StatusMainWindow>().gameObject.activeInHierarchy);
			FieldSession.Press(Module.gxp<string>(484100802u));
			Assert.True(EngineLoop.StepUntil(() => up.gameObject.activeInHierarchy, 2000, 5));
			EngineLoop.Step(2);
			// Its description icon shows the description in the points' place, and the description tapped closes it.
			FieldSession.Press("DescIcon");
			Assert.True(Taps.Shown("Desc") != null && Taps.Shown("StatusPt") == null);
			FieldSession.Press("Desc");
			Assert.True(Taps.Shown("Desc") == null && Taps.Shown("StatusPt").GetComponent<UILabel>().text == "3");

			// The shown bars' plus buttons: STR's twice, VIT's once, and STR's again with none left.
			StatusUpBar[] bars = up.GetComponentsInChildren<StatusUpBar>();
			GameObject str = Array.Find(bars, bar => bar.name == "m_STRBar").PlusButtonObj, vit = Array.Find(bars, bar => bar.name == "m_VITBar").PlusButtonObj;
			Taps.Press(str);
			Taps.Press(str);
			Taps.Press(vit);
			Taps.Press(str);
			Assert.Equal(0, up.currentStatusPt);
			EngineLoop.Step(2);
			FieldSession.Press("OKButton");
			FieldSession.Press(Module.gxo<string>(3809171187u));
			Assert.True(EngineLoop.StepUntil(() => applied != null, 2000, 5));

			// DEX, STR, INT, MEN, VIT
			Assert.Equal(new short[] { 0, 2, 0, 0, 1 }, applied);
		}
	}

	// The text a window's label of that name shows.
	static string Label(Component window, string name)
	{
		return Array.Find(window.GetComponentsInChildren<UILabel>(true), (label) => label.name == name).text;
	}

	/// <summary>
	/// Job change: the second job change NPC opens the menu on the player's line (a knight's
	/// first job, the fighter, selected); its OK changes the job to the fighter, which the menu
	/// takes from the server's status after the change.
	/// </summary>
	[Fact]
	public void SecondJobChangeNpcChangesTheJob()
	{
		using (var session = new MenuSession())
		{
			int asked = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_JOB_CHANGE_KBN, (request) =>
			{
				asked = request.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(0);
				};
			});
			session.AnswerStatus(11);
			FieldSession.Visit("Second Job Master");
			// The NPC's word that the jobs are open (its shipped text) skipped, then the bonus
			// skills learned on opening (none) are shown.
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press("skipButton"); return UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null; }, 2000, 5));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			SecondJobChangeMenu menu = null;
			Assert.True(EngineLoop.StepUntil(() => (menu = UnityEngine.Object.FindObjectOfType<SecondJobChangeMenu>()) != null, 2000, 5));
			// One main menu made, shown or hidden.
			Assert.Single(menu.transform.parent.GetComponentsInChildren<SecondJobChangeMenu>(true));
			Assert.Equal(new[] { 1, 11 }, SecondJobChangeMenuManager.Inst.DispJobInfoList.ConvertAll((job) => job.id).ToArray());
			// The knight's bar (made last) tapped shows the knight, and the fighter's bar the fighter again (one tap a frame).
			EngineLoop.Step(1);
			FieldSession.Press("SecondJobChangeBar");
			Assert.Equal("Knight", Label(menu, "m_RightTitleLabel"));
			EngineLoop.Step(1);
			Taps.Press(Array.Find(menu.GetComponentsInChildren<SecondJobChangeMenuBar>(), (bar) => bar.JobInfo.id == 1).gameObject);
			Assert.Equal("Fighter", Label(menu, "m_RightTitleLabel"));
			EngineLoop.Step(1);

			session.AnswerStatus(1);
			var log = new System.IO.StringWriter();
			session.Server.LogTo = log;
			// The menu's OK button tapped (its click relay).
			Taps.Press(CharacterTests.Part(menu, "OKBtn"));
			CharacterTests.Tap<OKWindow>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeSelf, 2000, 5));

			Assert.Equal(1, SecondJobChangeMenuManager.Inst.NowJobNo);
			Assert.Equal(1, asked);
			Assert.Single(menu.transform.parent.GetComponentsInChildren<SecondJobChangeMenu>(true));
			// The shortcut bar's skill check after the change read the learned skills again.
			lock (log)
			{
				Assert.Contains("PACKET_TYPE_LERNING_SKILL_LOAD_KBN", log.ToString());
			}
			// Its skill list button (its label "Skill list") shows the job's skill list, whose back (its label "Back") shows the menu again.
			EngineLoop.Step(1);
			Assert.Equal("Skill list", Label(menu, "m_SkillListLabel"));
			FieldSession.Press("SkillListButton");
			SecondJobChangeSkillListMenu skills = null;
			Assert.True(EngineLoop.StepUntil(() => (skills = UnityEngine.Object.FindObjectOfType<SecondJobChangeSkillListMenu>()) != null && !menu.gameObject.activeSelf, 200, 5));
			Assert.Equal("Back", Label(skills, "m_BackButtonLabel"));
			EngineLoop.Step(1);
			FieldSession.Press(Module.f2d6ba0973c447f2bf5bc333b0f93484);
			Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeSelf && !skills.gameObject.activeSelf, 200, 5));
			// The menu's close button, a frame after the menu is back (a tap in the frame it
			// comes back is taken as the OK's), closes it.
			EngineLoop.Step(1);
			Taps.Press(CharacterTests.Part(menu, "CancelBtn"));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SecondJobChangeMenuManager>() == null, 100));
			// The job master, touched by a player of job ID 1 (the novice to it), says its shipped word.
			FieldSession.Visit("Job Master");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.PagedMessageWindow>() is UGUI.PagedMessageWindow word
				&& Array.Exists(word.GetComponentsInChildren<UnityEngine.UI.Text>(), (text) => text.text == "So you wish to choose a job? Pick the one that suits you."), 2000, 5));
		}
	}

	/// <summary>
	/// Job change: a fighter short of the job exp that unlocks the second jobs is told by the
	/// second job change NPC that they are locked and that it lacks the job exp (the NPC's shipped
	/// texts), and no menu opens.
	/// </summary>
	[Fact]
	public void SecondJobChangeNpcRefusesShortOfJobExp()
	{
		using (var session = new MenuSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, jobExp: 99));
			FieldSession.Visit("Second Job Master");
			var shown = new System.Collections.Generic.List<string>();
			Assert.True(EngineLoop.StepUntil(() =>
			{
				if (UGUI.PagedMessageWindow.IsCreated())
				{
					UnityEngine.UI.Text text = Array.Find(UnityEngine.Object.FindObjectOfType<UGUI.PagedMessageWindow>().GetComponentsInChildren<UnityEngine.UI.Text>(true), (each) => each.name == "messageText");
					if (text != null && !string.IsNullOrEmpty(text.text) && !shown.Contains(text.text))
					{
						shown.Add(text.text);
						Taps.Press("skipButton");
					}
				}
				return UnityEngine.Object.FindObjectOfType<SecondJobChangeMenuManager>() == null;
			}, 2000, 5));

			Assert.Equal(new[] { "The second jobs are still locked to you. Job experience unlocks them.", "You lack the job experience to unlock the second jobs." }, shown.ToArray());
			Assert.Null(UnityEngine.Object.FindObjectOfType<SecondJobChangeMenu>());
		}
	}

	/// <summary>
	/// Third job change: the third job change NPC, past its gatekeeper's message, lists
	/// the knight's third job, the paladin, opened (the shipped setting, from level 1) and held in
	/// the player's job storage; its OK changes the job to the paladin and says so.
	/// </summary>
	[Fact]
	public void ThirdJobChangeNpcChangesTheJob()
	{
		using (var session = new MenuSession())
		{
			// The knight and the paladin in the player's job storage.
			session.Server.Answer(PacketType.PACKET_TYPE_JOB_STRAGE, (output) =>
			{
				output.WriteShort(2);
				foreach (int job in new[] { 11, 21 })
				{
					output.WriteByte(job);
					output.WriteInt(0);
					output.WriteInt(0);
				}
			});
			int asked = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_JOB_CHANGE_KBN, (request) =>
			{
				asked = request.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(0);
				};
			});
			session.AnswerStatus(11);
			FieldSession.Visit("Third Job Master");
			// The gatekeeper's message skipped whenever shown (its skip button's close) and, on the
			// device's first visit, the third job's release notice closed with its OK, until the
			// bonus skills learned on opening (none) are shown.
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press("skipButton"); Taps.Press("ButtonOK"); return UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null; }, 2000, 5));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			ThirdJobChangeMenu menu = null;
			Assert.True(EngineLoop.StepUntil(() => (menu = UnityEngine.Object.FindObjectOfType<ThirdJobChangeMenu>()) != null && menu.gameObject.activeSelf, 2000, 5));
			Assert.Equal(new[] { 21 }, ThirdJobChangeMenuManager.Inst.DispJobInfoList.ConvertAll((job) => job.id).ToArray());

			session.AnswerStatus(21);
			// The menu's OK button tapped (its click relay).
			Taps.Press(CharacterTests.Part(menu, "OKButton"));
			CharacterTests.Tap<OKWindow>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => ThirdJobChangeMenuManager.Inst.NowJobNo == 21, 2000, 5));
			Assert.Equal(21, asked);
		}
	}

	/// <summary>
	/// Reincarnation: the reincarnation NPC's window checks the shipped first
	/// reincarnation's conditions (level, the herb quest cleared as the server says, 45000 money at
	/// level 1); with the money held its OK asks the server to reincarnate and then tells the player
	/// it is done; with 40000 the money is marked NG and the OK's tap sends nothing.
	/// </summary>
	[Fact]
	public void ReincarnationNpcReincarnatesThePlayerAndRefusesShortOfMoney()
	{
		foreach (int money in new[] { 45000, 40000 })
		{
			using (var session = new MenuSession())
			{
				// The herb quest (2) is cleared (QUEST_CLEAR_CHECK answers 16); other commands take
				// the stand-in's OK.
				session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (request) =>
				{
					string command = request.ReadStdString(false);
					string args = request.ReadStdString(true);
					string answer = command == GameCommandConsts.QUEST_CLEAR_CHECK && args == "2" ? "16" : "0";
					return (output) =>
					{
						output.WriteStdString(command, false);
						output.WriteStdString(answer, true);
					};
				});
				int asked = -1;
				session.Server.Answer(PacketType.PACKET_TYPE_REINCARNATION_EXEC, (request) =>
				{
					asked = request.ReadShort();
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});
				session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, money));
				FieldSession.Visit("Reincarnation Priest");
				// The notice of the device's first visit, closed with its OK.
				Assert.True(EngineLoop.StepUntil(() => { Taps.Press("ComfirmationButton"); return UnityEngine.Object.FindObjectOfType<ReincarnationWindow>() != null; }, 2000, 5));
				CharacterTests.Tap<ReincarnationWindow>("BTN__OK_00");
				ReincarnationConfirmationWindow confirm = null;
				Assert.True(EngineLoop.StepUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<ReincarnationConfirmationWindow>()) != null && confirm.gameObject.activeSelf, 2000, 5));
				EngineLoop.Step(5);
				// the conditions' level and cost shown, the level marked met, the money marked unmet when short
				Assert.Contains(confirm.GetComponentsInChildren<UILabel>(), (label) => label.text == "Level 1 or higher");
				Assert.Contains(confirm.GetComponentsInChildren<UILabel>(), (label) => label.text == "Met");
				Assert.Contains(confirm.GetComponentsInChildren<UILabel>(), (label) => label.text == "Pay 45000 G");
				Assert.Equal(money < 45000, Array.Exists(confirm.GetComponentsInChildren<UILabel>(), (label) => label.text == "Not met"));
				// The confirmation's OK tapped.
				Taps.Press(CharacterTests.Part(confirm, "BaseButtonToGameOver"));
				if (money < 45000)
				{
					EngineLoop.Step(20);
					Assert.Equal(-1, asked);
					// Its cancel (its label "Cancel") goes back to the reincarnation window.
					Assert.Equal("Cancel", Label(confirm, "m_cancelButtonLabel"));
					FieldSession.Press("BaseButtonToGameTitle");
					Assert.True(!confirm.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<ReincarnationWindow>().gameObject.activeSelf);
					continue;
				}
				OKWindow done = null;
				Assert.True(EngineLoop.StepUntil(() => (done = UnityEngine.Object.FindObjectOfType<OKWindow>()) != null, 2000, 5));

				Assert.Equal(0, asked);
				Assert.Equal(string.Format(StringTable.GetStringTable((StringTable.TableData)5308), PlayerController.inst.fieldPlayer.playerName), done.transform.Find("ConservationContent/Label").GetComponent<UILabel>().text);
			}
		}
	}

	/// <summary>
	/// Bonus skill change: the shipped bonus skill ticket used from the bag, with the
	/// server's check passed, lists the player's learned bonus skill that may change (Keen Slash, of
	/// the shipped bonus skill group); Keen Slash tapped, changed for Keen Heal and confirmed is sent
	/// and its change told. With the check refused it says so and lists nothing.
	/// </summary>
	[Fact]
	public void BonusSkillTicketListsTheChangeableBonusSkillsAndIsRefused()
	{
		foreach (bool open in new[] { true, false })
		{
			using (var session = new FieldSession())
			{
				session.Server.Answer(PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL_CHECK, (output) =>
					output.WriteInt((int)(open ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_BAD_TIMING)));
				// The learned skills: none but the reincarnation bonus skill Keen Slash (121).
				session.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (output) =>
				{
					output.WriteInt(0);
					output.WriteShort(0);
					output.WriteShort(0);
					output.WriteShort(1);
					output.WriteInt(121);
				});
				ItemTests.UseFromBag(session, 6008);
				if (!open)
				{
					OKWindowWithMultiMessage refused = null;
					Assert.True(EngineLoop.StepUntil(() => (refused = UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 2000, 5));
					Assert.Contains(refused.GetComponentsInChildren<UILabel>(true), (label) => label.text == StringTable.GetStringTable(StringTable.TableData.NOTICE_STRING_58));
					Assert.Null(UnityEngine.Object.FindObjectOfType<ReincarnationBonusSkillChange.SkillSelectWindow>());
					continue;
				}
				// The list's bars (the detail's bar aside) name their skills.
				ReincarnationBonusSkillChange.SkillBar[] listed = null;
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ReincarnationBonusSkillChange.SkillSelectWindow>() is ReincarnationBonusSkillChange.SkillSelectWindow window
					&& (listed = Array.FindAll(window.GetComponentsInChildren<ReincarnationBonusSkillChange.SkillBar>(), (bar) => bar.name != "m_skill_bar" && bar.MetaData != null)).Length > 0, 2000, 5));

				Assert.Equal(new[] { 121 }, Array.ConvertAll(listed, (bar) => ((ReincarnationBonusSkillChange.SkillBar.BarMetaData)bar.MetaData).skill_item_id));
				Assert.Equal(new[] { "Keen Slash" }, Array.ConvertAll(listed, (bar) => Array.Find(bar.GetComponentsInChildren<UILabel>(), (label) => label.name == "m_name_label").text));

				int[] sent = null;
				session.Server.Answer(PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL, (request) =>
				{
					request.ReadLongLong();
					sent = new[] { request.ReadInt(), request.ReadInt() };
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});
				Taps.Press(listed[0].gameObject);
				FieldSession.Press("m_change_button");
				ReincarnationBonusSkillChange.SkillBar heal = null;
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ReincarnationBonusSkillChange.SkillTypeSelectWindow>() is ReincarnationBonusSkillChange.SkillTypeSelectWindow types
					&& (heal = Array.Find(types.GetComponentsInChildren<ReincarnationBonusSkillChange.SkillBar>(), (bar) => bar.name != "m_skill_bar" && bar.MetaData is ReincarnationBonusSkillChange.SkillBar.BarMetaData meta && meta.skill_item_id == 122)) != null, 2000, 5));
				Assert.Equal("Keen Heal", Array.Find(heal.GetComponentsInChildren<UILabel>(), (label) => label.name == "m_name_label").text);
				Taps.Press(heal.gameObject);
				FieldSession.Press("m_change_button");
				YesNoWindowWithMultiMessage ask = null;
				Assert.True(EngineLoop.StepUntil(() => (ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 2000, 5));
				// its buttons take taps once it has started
				EngineLoop.Step(2);
				Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
				OKWindowWithMultiMessage changed = null;
				Assert.True(EngineLoop.StepUntil(() => (changed = UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 2000, 5));
				Assert.Contains(changed.GetComponentsInChildren<UILabel>(true), (label) => label.text == "The bonus skill was changed.");
				Assert.Equal(new[] { 121, 122 }, sent);
			}
		}
	}

	/// <summary>
	/// Pets: the pet counter NPC opens the pet window on the server's pets; its sale lists
	/// the pets that may be sold, and the two chosen on their status, confirmed with OK,
	/// are sent and shown as sold; its box (where the pet another character takes along can't be put to
	/// synthesis) and its synthesis and evolution menu are left by their back.
	/// </summary>
	[Fact]
	public void PetCounterSellsTheChosenPets()
	{
		using (var session = new MenuSession())
		{
			// The player has had a pet (the first-pet achievement, 1012, is cleared).
			session.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1012);
				output.WriteBool(true);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PET_LISTING, (output) =>
			{
				output.WriteShort(3);
				foreach (var pet in new[] { (7L, false), (8L, false), (9L, true) })
				{
					output.WriteLongLong(pet.Item1);
					output.WriteInt(1);
					output.WriteBool(pet.Item2);
					output.WriteShort(1);
					output.WriteInt(0);
					// (the locked pet taken along by another of the account's characters)
					output.WriteByte(pet.Item2 ? 1 : 0);
					output.WriteInt(pet.Item2 ? 99 : 0);
				}
			});
			var sold = new System.Collections.Generic.List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_PET_SELL, (request) =>
			{
				int count = request.ReadByte();
				for (int i = 0; i < count; i++)
				{
					sold.Add(request.ReadLongLong());
				}
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(150);
				};
			});
			FieldSession.Visit("Pet Keeper");
			PetManageWindow pets = null;
			Assert.True(EngineLoop.StepUntil(() => (pets = UnityEngine.Object.FindObjectOfType<PetManageWindow>()) != null, 2000, 5));
			// The sale button, tapped until the window and its status manager have loaded (taps are
			// ignored before).
			PetChooseMenu choose = null;
			Assert.True(EngineLoop.StepUntil(() =>
			{
				Taps.Press(CharacterTests.Part(pets, "SellButton"));
				return (choose = UnityEngine.Object.FindObjectOfType<PetChooseMenu>()) != null;
			}, 2000, 5));
			// The sale list's sell button reads its word.
			Assert.Equal("Sell", Label(choose, "m_OKButtonLabel"));
			// The locked pet is not offered.
			PetBar[] offered = Array.FindAll(choose.GetComponentsInChildren<PetBar>(), (bar) => bar.gameObject.activeSelf && bar.PetData.pet_uid != 0L);
			Assert.Equal(new[] { 7L, 8L }, Array.ConvertAll(offered, (bar) => bar.PetData.pet_uid));
			// The detail check, once the menu has started, is unticked by a tap and ticked again by the next.
			EngineLoop.Step();
			UICheckbox detail = CharacterTests.Part(choose, "m_DetailCheck").GetComponent<UICheckbox>();
			Taps.Press(detail.gameObject);
			Assert.False(detail.isChecked);
			Taps.Press(detail.gameObject);
			Assert.True(detail.isChecked);
			// With the detail check ticked, each pet's bar tapped (its click relay; the list moves the
			// pets left on each choice) shows its pet's status, whose OK puts it to the sale.
			foreach (long uid in new[] { 7L, 8L })
			{
				Taps.Press(Array.Find(choose.GetComponentsInChildren<PetBar>(), (bar) => bar.PetData.pet_uid == uid).gameObject);
				FieldSession.Press("ok");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetStatusWindow>() == null, 2000, 5));
			}
			// The OK label's button.
			Taps.Press(CharacterTests.Part(choose, "m_OKButtonLabel").transform.parent.gameObject);
			EngineLoop.Step(2);
			CharacterTests.Tap<PetSellConfirmMenu>("Button_OK");
			OkWindowExec shown = null;
			Assert.True(EngineLoop.StepUntil(() => (shown = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));

			Assert.Equal(new[] { 7L, 8L }, sold.ToArray());
			Assert.Equal("The pets were sold.", shown.transform.Find("m_MessageLbel").GetComponent<UILabel>().text);
			FieldSession.Press("ComfirmationButton");
			// Its box (its title "Pet Box ...") and its synthesis and evolution menu are each left by their back, giving it back.
			foreach ((string open, string back) in new[] { ("BoxButton", "Button_Back"), ("CreEvoButton", "BackButtonBack") })
			{
				Assert.True(EngineLoop.StepUntil(() => { Taps.Press(open); return !pets.gameObject.activeSelf; }, 2000, 5));
				if (open == "BoxButton")
				{
					Assert.True(EngineLoop.StepUntil(() => Label(UnityEngine.Object.FindObjectOfType<PetBoxWindow>(), "m_LeftTitleLabel").StartsWith("Pet Box "), 2000, 5));
					// (its preview and status tabs)
					Assert.Equal(new[] { "Preview", "Status" }, Array.ConvertAll(new[] { "m_PreviewButtonLabel", "m_StatusButtonLabel" }, name => Label(UnityEngine.Object.FindObjectOfType<PetBoxWindow>(), name)));
					// The pet taken along by another character, chosen on its bar (its favorite button then reads
					// "Unfavorite"), can't be put to synthesis: the synthesis button takes no tap.
					PetBoxWindow box = UnityEngine.Object.FindObjectOfType<PetBoxWindow>();
					Assert.True(EngineLoop.StepUntil(() => { Taps.Press(Array.Find(box.GetComponentsInChildren<PetBar>(), bar => bar.PetData.pet_uid == 9L).gameObject);
						return Label(box, "m_FavoriteButtonLabel") == "Unfavorite"; }, 2000, 5));
					Assert.False(Taps.Press("Button_Evo"));
				}
				// (tapped until the box, loading its first pet, takes taps)
				Assert.True(EngineLoop.StepUntil(() => { Taps.Press(back); return pets.gameObject.activeSelf; }, 2000, 5));
			}
			// The pet window's close button (its label "Close") closes it and gives the HUD back.
			Assert.Equal("Close", Label(pets, "m_CloseButtonLabel"));
			// (tapped until the window, reloading its pets after the sale, takes taps)
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press("CloseButton"); return pets == null; }, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => UIManager.MainUIVisible, 2000, 5));
			// Nothing of it stays shown: not the status window it made.
			Assert.True(EngineLoop.StepUntil(() => !Array.Exists(UnityEngine.Object.FindObjectsOfType<StatusMainWindow>(), (status) => status.gameObject.activeInHierarchy), 2000, 5));
		}
	}

	/// <summary>
	/// Pet gift: for a player who never had a pet (the first-pet achievement not cleared),
	/// the pet counter NPC offers the first pet's gift, the shipped puppy; declined by its cancel or
	/// by its status's, it closes to the field; offered again and taken through its status
	/// and the confirmation, its draw is sent: a draw the server fails is told as an error and
	/// its OK closes to the field, and taken again the pet is received.
	/// </summary>
	[Fact]
	public void PetKeeperGivesTheFirstPet()
	{
		using (var session = new MenuSession())
		{
			int drawn = 0;
			ServerApiResult drawResult = ServerApiResult.GAMEAPIRESULT_FAIL;
			session.Server.Answer(PacketType.PACKET_TYPE_PET_DRAW_SPQCIAL_EVENT, (request) =>
			{
				drawn = request.ReadInt();
				return (output) => output.WriteInt((int)drawResult);
			});
			PetGiftWindow gift = null;
			// Its cancel ("No"), and its status's own, decline the gift: the window closes and the field
			// comes back.
			foreach (string cancel in new[] { PetStatusWindow.ACTION_CANCEL, "m_StatusWindow/" + PetStatusWindow.ACTION_CANCEL })
			{
				FieldSession.Visit("Pet Keeper");
				FieldSession.Press("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => (gift = UnityEngine.Object.FindObjectOfType<PetGiftWindow>()) != null, 2000, 5));
				Assert.Equal("No", Label(gift, "m_CancelButtonLabel"));
				CharacterTests.Tap<PetGiftWindow>(cancel);
				Assert.True(EngineLoop.StepUntil(() => gift == null, 2000, 5));
				Assert.True(EngineLoop.StepUntil(() => UIManager.MainUIVisible, 2000, 5));
			}
			Assert.Equal(0, drawn);
			foreach ((ServerApiResult result, string told) in new[] { (ServerApiResult.GAMEAPIRESULT_FAIL, "An error occurred."), (ServerApiResult.GAMEAPIRESULT_OK, "The pet was received.") })
			{
				drawResult = result;
				drawn = 0;
				FieldSession.Visit("Pet Keeper");
				FieldSession.Press("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => (gift = UnityEngine.Object.FindObjectOfType<PetGiftWindow>()) != null && Array.Exists(gift.GetComponentsInChildren<PetBar>(), (bar) => Label(bar, "m_NameLabel") == "Puppy"), 2000, 5));
				// The status's OK, then the confirmation's.
				FieldSession.Press(PetStatusWindow.ACTION_OK);
				Assert.True(EngineLoop.StepUntil(() => !gift.gameObject.activeSelf, 2000, 5));
				EngineLoop.Step(2);
				FieldSession.Press(PetStatusWindow.ACTION_OK);
				OkWindowExec shown = null;
				Assert.True(EngineLoop.StepUntil(() => (shown = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));
				Assert.Equal(told, Label(shown, "m_MessageLbel"));
				Assert.Equal(1, drawn);
				if (result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					// Its OK closes the gift to the field.
					CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
					Assert.True(EngineLoop.StepUntil(() => gift == null && shown == null, 2000, 5));
					Assert.True(EngineLoop.StepUntil(() => UIManager.MainUIVisible, 2000, 5));
				}
			}
		}
	}

	/// <summary>
	/// Pet synthesis: the pet counter NPC's synthesis menu lists the pets below their top
	/// level; the puppy 7 tapped and its synthesis chosen on its status, pet 8 added as its material
	/// (on its status) and decided, the confirmation's synthesis sends 7 with 8 as its material and
	/// the result shows.
	/// </summary>
	[Fact]
	public void PetCounterSynthesisesTwoPets()
	{
		using (var session = new MenuSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1012);
				output.WriteBool(true);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_PET_LISTING, (output) =>
			{
				output.WriteShort(2);
				foreach (long uid in new[] { 7L, 8L })
				{
					output.WriteLongLong(uid);
					output.WriteInt(1);
					output.WriteBool(false);
					output.WriteShort(1);
					output.WriteInt(0);
					output.WriteByte(0);
					output.WriteInt(0);
				}
			});
			// The synthesis (and its reckoning beforehand): level 2, 100 exp, no money.
			var mixed = new System.Collections.Generic.List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_PET_MIX, (request) =>
			{
				var sent = new System.Collections.Generic.List<long> { request.ReadLongLong() };
				for (int count = request.ReadByte(); count > 0; count--)
				{
					sent.Add(request.ReadLongLong());
				}
				if (!request.ReadBool()) mixed.AddRange(sent);
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteBool(false);
					output.WriteShort(2);
					output.WriteInt(100);
					output.WriteInt(0);
				};
			});
			FieldSession.Visit("Pet Keeper");
			PetManageWindow pets = null;
			Assert.True(EngineLoop.StepUntil(() => (pets = UnityEngine.Object.FindObjectOfType<PetManageWindow>()) != null, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() =>
			{
				Taps.Press(CharacterTests.Part(pets, "CreEvoButton"));
				return UnityEngine.Object.FindObjectOfType<PetSynEvoMenuWindow>() != null;
			}, 2000, 5));
			FieldSession.Press("Btn_Synthesis");
			PetBar puppy = null;
			Assert.True(EngineLoop.StepUntil(() => (puppy = Array.Find(UnityEngine.Object.FindObjectOfType<PetSynEvoMenuWindow>().GetComponentsInChildren<PetBar>(), (bar) => bar.PetData.pet_uid == 7L)) != null, 2000, 5));
			Taps.Press(puppy.gameObject);
			FieldSession.Press("change");
			MaterialPetBar material = null;
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetSynthesisMenu>() is PetSynthesisMenu menu
				&& (material = Array.Find(menu.GetComponentsInChildren<MaterialPetBar>(), (bar) => bar.PetData.pet_uid == 8L)) != null, 2000, 5));
			Taps.Press(material.gameObject);
			// the material's status's OK adds it, and the menu's OK decides
			FieldSession.Press("OK");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetStatusWindow>() == null, 2000, 5));
			FieldSession.Press("OK");
			FieldSession.Press("SynthesisButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetSynthesisResultWindow>() != null, 2000, 5));

			Assert.Equal(new[] { 7L, 8L }, mixed.ToArray());
		}
	}

	/// <summary>
	/// Pet evolution: the pet counter NPC's evolution menu lists the puppy at its top
	/// level, whose shipped next rank is the hound; with the two wolf fangs it takes in the bag its
	/// evolution is sent, and with one the evolve button stays off and its tap sends nothing.
	/// Short of fangs, one press of the back key (or with none, the Back button) gives the pet menu back.
	/// </summary>
	[Fact]
	public void PetCounterEvolvesThePetAndRefusesShortOfItems()
	{
		foreach (int fangs in new[] { 2, 1, 0 })
		{
			using (var session = new MenuSession())
			{
				session.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (output) =>
				{
					output.WriteShort(1);
					output.WriteInt(1012);
					output.WriteBool(true);
				});
				// Pet 7, the puppy, at its top level (10).
				session.Server.Answer(PacketType.PACKET_TYPE_PET_LISTING, (output) =>
				{
					output.WriteShort(1);
					output.WriteLongLong(7L);
					output.WriteInt(1);
					output.WriteBool(false);
					output.WriteShort(10);
					output.WriteInt(0);
					output.WriteByte(0);
					output.WriteInt(0);
				});
				var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 50L, itemNo = 6001, itemCount = fangs } };
				session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, ItemTests.BagReply(bag));
				long evolved = 0L;
				session.Server.Answer(PacketType.PACKET_TYPE_PET_EVOLVE, (request) =>
				{
					evolved = request.ReadLongLong();
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});
				FieldSession.Visit("Pet Keeper");
				PetManageWindow pets = null;
				Assert.True(EngineLoop.StepUntil(() => (pets = UnityEngine.Object.FindObjectOfType<PetManageWindow>()) != null, 2000, 5));
				// The synthesis and evolution button, tapped until the window has loaded (taps are
				// ignored before).
				Assert.True(EngineLoop.StepUntil(() =>
				{
					Taps.Press(CharacterTests.Part(pets, "CreEvoButton"));
					return UnityEngine.Object.FindObjectOfType<PetSynEvoMenuWindow>() != null;
				}, 2000, 5));
				FieldSession.Press("Btn_Evolution");
				PetBar puppy = null;
				Assert.True(EngineLoop.StepUntil(() => (puppy = Array.Find(UnityEngine.Object.FindObjectOfType<PetSynEvoMenuWindow>().GetComponentsInChildren<PetBar>(), (bar) => bar.PetData.pet_uid == 7L)) != null, 2000, 5));
				Taps.Press(puppy.gameObject);
				// The evolve button, once the window has checked the items (switched on or off).
				GameObject evolve = null;
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetEvolutionWindow>() is PetEvolutionWindow evolution
					&& (evolve = CharacterTests.Part(evolution, Module.gxo<string>(2154264422u))).GetComponents<Collider>().Length > 0, 2000, 5));
				Taps.Press(evolve);
				if (fangs < 2)
				{
					EngineLoop.Step(20);
					Assert.Equal(0L, evolved);
					if (fangs == 1) InputState.Down.Add(KeyCode.Escape);
					else FieldSession.Press(Module.gxn<string>(2399364235u));
					Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetEvolutionWindow>() == null && pets.gameObject.activeInHierarchy, 2000, 5));
					continue;
				}
				Assert.True(EngineLoop.StepUntil(() => evolved != 0L, 2000, 5));

				Assert.Equal(7L, evolved);
			}
		}
	}

	/// <summary>
	/// Pet food: the pet counter NPC opens the pet window on the pet the player has taken
	/// along; its food button lists the bag's food for that pet (the potion), and two potions
	/// chosen on its bar (its count window's up arrow) and decided, confirmed with Feed, are fed to that pet; the result's OK brings
	/// back the pet window with the pet's level as the server gives it after the feed.
	/// </summary>
	[Fact]
	public void PetCounterFeedsTheTakenPetTheFoodChosen()
	{
		using (var session = new MenuSession())
		{
			int owner = PlayerController.inst.fieldPlayer.playerNo;
			session.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1012);
				output.WriteBool(true);
			});
			long fed = 0L, food = 0L;
			// Pet 7, the puppy, taken along by the player: level 1, and 2 once fed.
			session.Server.Answer(PacketType.PACKET_TYPE_PET_LISTING, (request) => (output) =>
			{
				output.WriteShort(1);
				output.WriteLongLong(7L);
				output.WriteInt(1);
				output.WriteBool(false);
				output.WriteShort((short)(fed == 0L ? 1 : 2));
				output.WriteInt(0);
				output.WriteByte(1);
				output.WriteInt(owner);
			});
			var bag = new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 99L, itemNo = 6003, itemCount = 3 } };
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, ItemTests.BagReply(bag));
			int amount = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_PET_FEED_ITEM_UNIQUE, (request) =>
			{
				fed = request.ReadLongLong();
				request.ReadShort();
				food = request.ReadLongLong();
				amount = request.ReadShort();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Visit("Pet Keeper");
			PetManageWindow pets = null;
			Assert.True(EngineLoop.StepUntil(() => (pets = UnityEngine.Object.FindObjectOfType<PetManageWindow>()) != null, 2000, 5));
			// The food button, tapped until the window and its status manager have loaded and taken
			// it (taps are ignored before, and blocked while a connect dialog is shown).
			Assert.True(EngineLoop.StepUntil(() =>
			{
				if (pets.gameObject.activeSelf && !ConnectingDialogBase.IsExist)
				{
					Taps.Press(CharacterTests.Part(pets, "FoodButton"));
					EngineLoop.Step(20);
				}
				return !pets.gameObject.activeSelf;
			}, 200, 5));
			PetFoodChooseMenu choose = null;
			PetFoodBar potion = null;
			Assert.True(EngineLoop.StepUntil(() => (choose = UnityEngine.Object.FindObjectOfType<PetFoodChooseMenu>()) != null
				&& (potion = Array.Find(choose.GetComponentsInChildren<PetFoodBar>(), (bar) => bar.gameObject.activeSelf && bar.ItemInfo.itemNo == 6003)) != null, 2000, 5));
			// Its bag-or-garage button (its label "Bag") lists the garage, which keeps no food (its empty bar
			// says so), and then the bag again.
			Assert.Equal("Bag", Label(choose, "buttonLabelBagGarage"));
			FieldSession.Press("ButtonBagGarage");
			Assert.Equal("Garage", Label(choose, "buttonLabelBagGarage"));
			Assert.DoesNotContain(choose.GetComponentsInChildren<PetFoodBar>(), (bar) => bar.ItemInfo.itemNo == 6003);
			Assert.Contains(choose.GetComponentsInChildren<UILabel>(), (label) => label.text == "No food held.");
			FieldSession.Press("ButtonBagGarage");
			Assert.True(EngineLoop.StepUntil(() => (potion = Array.Find(choose.GetComponentsInChildren<PetFoodBar>(), (bar) => bar.ItemInfo.itemNo == 6003)) != null, 200, 5));
			// Its decide (its words "Decide"), nothing chosen yet (the count chosen 0 of the most, 50), takes
			// no tap: no confirmation is asked, the choice stays.
			Assert.Equal("0/50", Label(choose, "valueLabelSelectCount"));
			CharacterTests.TapWords<PetFoodChooseMenu>("Decide");
			EngineLoop.Step(20);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PetFoodUseConfirmMenu>());
			Assert.True(choose.gameObject.activeSelf);
			// The bar tapped opens the potion's detail with its count (one); its Cancel brings back the
			// choice, nothing chosen.
			Taps.Press(potion.gameObject);
			CharacterTests.TapWords<ItemDetailPreviewWindow>("Cancel");
			Assert.True(EngineLoop.StepUntil(() => choose.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<ItemDetailPreviewWindow>() == null, 2000, 5));
			Assert.Equal("0/50", Label(choose, "valueLabelSelectCount"));
			// Tapped again, on its detail tab (a potion's avatar tab takes no tap), its count's up arrow
			// makes it two, decided by its OK.
			Taps.Press(potion.gameObject);
			CharacterTests.Tap<ItemDetailPreviewWindow>("SelectButton_DetailButton", (preview) => Assert.Equal(new[] { "Detail", "Avatar" }, new[] { Label(preview, "m_DetailButtonLabel"), Label(preview, "m_PrevButtonLabel") }));
			Assert.False(Taps.Press("SelectButton_AvaButton"));
			CharacterTests.Tap<ItemDetailPreviewWindow>("m_CountInput/UpArrow");
			CharacterTests.TapWords<ItemDetailPreviewWindow>("OK");
			// The foods chosen read one, the experience left to the puppy's next level reads its 100 less
			// the two potions' 40, and the decide (its words) asks to confirm.
			Assert.True(EngineLoop.StepUntil(() => choose.gameObject.activeInHierarchy, 2000, 5));
			Assert.Equal("1/50", Label(choose, "valueLabelSelectCount"));
			Assert.Equal("60 EXP to the next level", Label(choose, "labelRestExp"));
			CharacterTests.TapWords<PetFoodChooseMenu>("Decide");
			// The confirmation's OK (its words "Feed", beside its cancel "Cancel") feeds the two.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetFoodUseConfirmMenu>() != null, 2000, 5));
			Assert.Equal("Cancel", Label(UnityEngine.Object.FindObjectOfType<PetFoodUseConfirmMenu>(), "m_CancelButtonLabel"));
			CharacterTests.TapWords<PetFoodUseConfirmMenu>("Feed");
			Assert.True(EngineLoop.StepUntil(() => fed != 0L, 2000, 5));

			Assert.Equal(7L, fed);
			Assert.Equal(99L, food);
			Assert.Equal(2, amount);
			// The result's OK brings back the pet window, which shows the fed pet's new level.
			CharacterTests.Tap<PetSynthesisResultWindow>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => pets.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<PetFoodChooseMenu>() == null
				&& Label(pets, "m_RightTitleLabel").EndsWith(" Lv 2"), 200, 5));
			// The food button again: the choice's cancel (its label "Cancel") brings back the pet window, nothing fed.
			fed = 0L;
			Assert.True(EngineLoop.StepUntil(() =>
			{
				if (pets.gameObject.activeSelf && !ConnectingDialogBase.IsExist)
				{
					Taps.Press(CharacterTests.Part(pets, "FoodButton"));
					EngineLoop.Step(20);
				}
				return (choose = UnityEngine.Object.FindObjectOfType<PetFoodChooseMenu>()) != null;
			}, 200, 5));
			Assert.Equal("Cancel", Label(choose, "buttonLabelCancel"));
			FieldSession.Press("Cancel");
			Assert.True(EngineLoop.StepUntil(() => pets.gameObject.activeSelf && choose == null, 200, 5));
			Assert.Equal(0L, fed);
			// Its status button (its label "Status") shows the pet's status in the model's place, and its
			// preview button the model again; its pet box button (its label counting the pets) opens the box.
			Assert.Equal("Status", Label(pets, "m_StatusButtonLabel"));
			FieldSession.Press("StatusButton");
			Assert.True(EngineLoop.StepUntil(() => Taps.Shown("m_StatusModeObj") != null && Taps.Shown("m_PreviewModeObj") == null, 200, 5));
			FieldSession.Press("PreviewButton");
			Assert.True(EngineLoop.StepUntil(() => Taps.Shown("m_PreviewModeObj") != null && Taps.Shown("m_StatusModeObj") == null, 200, 5));
			Assert.Equal("Pet Box (1)", Label(pets, "m_BoxButtonLabel"));
			FieldSession.Press("BoxButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PetBoxWindow>() != null && !pets.gameObject.activeSelf, 200, 5));
			// The box's favorite button (its words "Favorite"), tapped until the box has loaded the
			// puppy, asks to make it a favorite; its Yes sends the puppy's lock.
			long locked = 0L;
			int lockFlag = -1, walk = -1;
			session.Server.Answer(PacketType.PACKET_TYPE_PET_CHANGE_STATE, (request) =>
			{
				locked = request.ReadLongLong();
				lockFlag = request.ReadByte();
				walk = request.ReadByte();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			PetBoxWindow box = UnityEngine.Object.FindObjectOfType<PetBoxWindow>();
			Assert.Equal("Favorite", Label(box, "m_FavoriteButtonLabel"));
			YesNoExec question = null;
			Assert.True(EngineLoop.StepUntil(() =>
			{
				Taps.Press(CharacterTests.Part(box, "Button_Favorite"));
				return (question = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null;
			}, 2000, 5));
			Assert.Contains("Make Puppy a favorite? A favorite cannot be sold or used in synthesis.", Array.ConvertAll(question.GetComponentsInChildren<UILabel>(), label => label.text));
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => locked != 0L, 2000, 5));
			Assert.Equal(7L, locked);
			Assert.Equal(1, lockFlag);
			// The box reloaded after the favorite's OK holds the hound too, not taken along. Chosen, its
			// walk button asks whether to take it along in the puppy's place: its No sends nothing, its
			// Yes (its words "Change") sends the hound's walk.
			session.Server.Answer(PacketType.PACKET_TYPE_PET_LISTING, (request) => (output) =>
			{
				output.WriteShort(2);
				foreach ((long uid, int no, int taking) in new[] { (7L, 1, 1), (8L, 2, 0) })
				{
					output.WriteLongLong(uid);
					output.WriteInt(no);
					output.WriteBool(uid == 7L);
					output.WriteShort(2);
					output.WriteInt(0);
					output.WriteByte(taking);
					output.WriteInt(taking == 1 ? owner : 0);
				}
			});
			FieldSession.Press("ComfirmationButton");
			PetBar hound = null;
			Assert.True(EngineLoop.StepUntil(() => (hound = Array.Find(box.GetComponentsInChildren<PetBar>(), (bar) => bar.gameObject.activeSelf && bar.PetData.pet_uid == 8L)) != null, 2000, 5));
			locked = 0L;
			foreach (string answer in new[] { "Button_No", "Button_Yes" })
			{
				Assert.True(EngineLoop.StepUntil(() =>
				{
					if (!Label(box, "m_RightTitleLabel").StartsWith("Hound")) Taps.Press(hound.gameObject);
					else Taps.Press(CharacterTests.Part(box, "Button_Stroll"));
					return (question = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null;
				}, 2000, 5));
				Assert.Subset(new System.Collections.Generic.HashSet<string>(Array.ConvertAll(question.GetComponentsInChildren<UILabel>(), label => label.text)),
					new System.Collections.Generic.HashSet<string> { "Take Along", "Puppy is taken along now. Take Hound along instead?", "Change" });
				CharacterTests.Tap<YesNoExec>(answer);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoExec>() == null, 2000, 5));
				EngineLoop.Step(20);
				if (answer == "Button_No") Assert.Equal(0L, locked);
			}
			Assert.True(EngineLoop.StepUntil(() => locked != 0L, 2000, 5));
			Assert.Equal(8L, locked);
			Assert.Equal(1, walk);
			// Its notice says the hound is taken along now; its OK brings back the box.
			OkWindowExec walked = null;
			Assert.True(EngineLoop.StepUntil(() => (walked = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));
			Assert.Subset(new System.Collections.Generic.HashSet<string>(Array.ConvertAll(walked.GetComponentsInChildren<UILabel>(), label => label.text)),
				new System.Collections.Generic.HashSet<string> { "Take Along", "\nHound is taken along now." });
			FieldSession.Press("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() == null && box.gameObject.activeSelf, 2000, 5));
		}
	}

	/// <summary>
	/// Hair salon: the hair salon NPC opens the salon on the shipped choices; the other
	/// hair type (1000 money) and, its category chosen by the category list, the other hair colour,
	/// confirmed with OK, the money held, are sent to the server, and after its reply the character
	/// has them; a money short of it leaves the OK off, and its tap sends nothing.
	/// </summary>
	[Fact]
	public void HairSalonNpcChangesTheHairAndRefusesShortOfMoney()
	{
		foreach (int money in new[] { 1000, 999 })
		using (var session = new MenuSession())
		{
			int asked = 0, face = 0, colour = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_HAIR_SALON_MODIFY, (request) =>
			{
				request.ReadByte();
				colour = request.ReadByte();
				request.ReadByte();
				face = request.ReadShort();
				request.ReadBool();
				asked = request.ReadShort();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, money));
			FieldSession.Visit("Hairdresser");
			HairSalonBar other = null;
			// The notice of the device's first visit, closed with its OK.
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press("ComfirmationButton"); return (other = Array.Find(UnityEngine.Object.FindObjectsOfType<HairSalonBar>(), (bar) => bar.SalonElement != null && bar.SalonElement.ID == 1)) != null; }, 2000, 5));
			EngineLoop.Step(5);
			// The other hair's bar tapped; the model takes the new look while the connecting dialog shows.
			Taps.Press(other.gameObject);
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist, 2000, 5));
			if (money < 1000)
			{
				// The OK button, left off by the money short, takes no tap.
				Taps.Press(GameObject.Find(Module.gxo<string>(3289292817u)));
				EngineLoop.Step(20);
				Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoWindow>());
				Assert.Equal(0, asked);
				// Its stone button opens the shop's product of the shipped makeup stone, with its
				// price and the coins held (none: only billing sells them, unpaid here), so the coin shortage
				// is told; its OK gives the salon back, whose buttons answer again (the category list opens).
				FieldSession.Press(Module.gxm<string>(2767096819u));
				HairSalonMakeupStoneBuyDialog stone = null;
				Assert.True(EngineLoop.StepUntil(() => (stone = UnityEngine.Object.FindObjectOfType<HairSalonMakeupStoneBuyDialog>()) != null && Label(stone, "m_ItemCostLabel") != "", 2000, 5));
				Assert.Equal(new[] { "Makeup Stone", "100 coins", "0" }, Array.ConvertAll(new[] { "m_BuyItemNameLabel", "m_ItemCostLabel", "m_CoinLabel" }, (name) => Label(stone, name)));
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton", (told) => Assert.Contains("You do not hold enough coins.", Array.ConvertAll(told.GetComponentsInChildren<UILabel>(), (label) => label.text)));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<HairSalonMakeupStoneBuyDialog>() == null, 2000, 5));
				FieldSession.Press(Module.gxn<string>(1782629436u));
				Assert.NotEmpty(UnityEngine.Object.FindObjectOfType<HairSalonMenu>().GetComponentsInChildren<CategoryBar>());
				continue;
			}
			// The category button opens the list (its bars hidden till then), whose hair colour bar shows
			// that category's bars and closes the list; the other colour's bar tapped.
			HairSalonMenu menu = UnityEngine.Object.FindObjectOfType<HairSalonMenu>();
			Assert.Empty(menu.GetComponentsInChildren<CategoryBar>());
			FieldSession.Press(Module.gxn<string>(1782629436u));
			CategoryBar[] bars = menu.GetComponentsInChildren<CategoryBar>();
			Assert.Equal(new[] { "Hair Type", "Hair Color", "Face", "Skin Color" }, Array.ConvertAll(bars, (bar) => bar.CategoryName));
			Taps.Press(bars[1].gameObject);
			Assert.Equal("Hair Color", Label(menu, "m_SalonCategoryButtonLabel"));
			Assert.True(EngineLoop.StepUntil(() => menu.GetComponentsInChildren<CategoryBar>().Length == 0, 200, 5));
			Taps.Press(Array.Find(menu.GetComponentsInChildren<HairSalonBar>(), (bar) => bar.SalonElement.ID == 1).gameObject);
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist, 2000, 5));
			// The menu's OK button, which the choice made has switched on.
			FieldSession.Press(Module.gxo<string>(3289292817u));
			CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK");
			// After the reply the salon asks whether to go on.
			Assert.True(EngineLoop.StepUntil(() => asked == 1 && UnityEngine.Object.FindObjectOfType<YesNoWindow>() is YesNoWindow next && next.gameObject.activeInHierarchy, 2000, 5));
			Assert.Equal(-1, face);
			Assert.Equal(1, colour);

			// Hair type 1 of the shipped character making's parts, whose model is the shipped part1.
			Assert.Equal(1, PlayerController.inst.GetAvatar.hair_id_org);
			Assert.Equal(AvatarDisplay.PartIdFromName("part1"), PlayerController.inst.GetAvatar.hair_id);
			Assert.Equal(1, PlayerController.inst.GetAvatar.hair_color_id_org);
			// Going on, the other face bought is sent alone (not with the first hair and colour
			// chosen again), and the look keeps both buys.
			CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK");
			Assert.True(EngineLoop.StepUntil(() => Taps.Press(Module.gxn<string>(1782629436u)) && menu.GetComponentsInChildren<CategoryBar>().Length > 0, 2000, 5));
			Taps.Press(menu.GetComponentsInChildren<CategoryBar>()[2].gameObject);
			Assert.True(EngineLoop.StepUntil(() => menu.GetComponentsInChildren<CategoryBar>().Length == 0, 200, 5));
			Taps.Press(Array.Find(menu.GetComponentsInChildren<HairSalonBar>(), (bar) => bar.SalonElement.ID == 1).gameObject);
			Assert.True(EngineLoop.StepUntil(() => Taps.Press(Module.gxo<string>(3289292817u)) && UnityEngine.Object.FindObjectOfType<YesNoWindow>() != null, 2000, 5));
			CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK");
			Assert.True(EngineLoop.StepUntil(() => face == 1 && UnityEngine.Object.FindObjectOfType<YesNoWindow>() is YesNoWindow again && again.gameObject.activeInHierarchy, 2000, 5));
			Assert.Equal((-1, 255), (asked, colour));
			Assert.Equal((1, 1, 1), (PlayerController.inst.GetAvatar.hair_id_org, PlayerController.inst.GetAvatar.hair_color_id_org, PlayerController.inst.GetAvatar.face_id_org));
			// Leaving closes the salon; opened again on the look worn, its Cancel leaves at once.
			CharacterTests.Tap<YesNoWindow>("gameMainUI/soundVolume/Button_NG");
			Assert.True(EngineLoop.StepUntil(() => HairSalonManager.Instance == null, 2000, 5));
			FieldSession.Visit("Hairdresser");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<HairSalonBar>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press(Module.gxn<string>(4103887159u)); return HairSalonManager.Instance == null || UnityEngine.Object.FindObjectOfType<YesNoWindow>() != null; }, 2000, 5));
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoWindow>());
		}
	}
}
