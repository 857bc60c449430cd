using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tutorial: the tutorial NPC's step as the player's saved progress picks it, and which field
/// logins start the tutorial flow, as NetManager's map login asks it.
/// </summary>
[Collection("Engine")]
public class TutorialTests
{
	// The server's move of the character to the mine, one of the tutorial's fields (the shipped
	// constants), and the login to it that the push starts (its scene holds the tutorial manager).
	internal static FieldPlayTests.MapLogin EnterTheMine(FieldSession session)
	{
		FieldPlayTests.Play(session);
		var login = new FieldPlayTests.MapLogin(20002);
		session.MoveTo(20002);
		Assert.True(login.Entered());
		return login;
	}

	// The mine's trainer (the shipped NPC 30), touched once the tutorial's message on coming in is
	// read (it holds play).
	static void TouchTheTrainer()
	{
		FieldPlayTests.Skip();
		FieldSession.Touch("Trainer");
	}

	// The trainer touched gives the movement lesson: its words, tapped, ask whether to listen; not
	// listened to, the question whether to try it shows.
	static void NotListenedTo()
	{
		FieldSession.Touch("Trainer");
		Assert.Equal("First, let us learn to move.", Words());
		Read();
		FieldSession.Press("Button_NG");
		Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<YesNoWindow>() != null, 100));
	}

	// The words of the tutorial's message window once it shows.
	static string Words()
	{
		Assert.True(EngineLoop.StepUntil(() => TutorialPagedMessageWindow.IsCreate(), 100));
		return TutorialPagedMessageWindow.inst.GetComponentInChildren<UITextList>(true).textLabel.text;
	}

	// The tutorial's message window tapped (read to its end, it closes).
	static void Read()
	{
		Taps.Press(TutorialPagedMessageWindow.inst.gameObject);
		Assert.True(EngineLoop.StepUntil(() => !TutorialPagedMessageWindow.IsCreate(), 100));
	}

	// The mine's trainer, touched, plays the step the player's saved progress is at (the
	// field scene holds the tutorial manager), from a player just come in to the tutorial's end: the
	// tutorial's canvas with its first step, the trainer's first words in the paged message window,
	// which hold play; the window's skip button closes them, the step saves the progress at the
	// movement lesson and closes the canvas, and play comes back. Each touch then gives the next
	// lesson, each read saving the next step: the movement lesson (not listened to, its question
	// answered no, it ends unsaved; listened to), the attack and shortcut lessons, the menu lesson
	// (its menu's attack button and its next button, which saves the battle lesson), whose battle
	// question declined is asked again by the next touch, and answered yes brings a monster; the monster beaten, the trainer's closing words, once
	// read, give play back with the lobby's notice in the chat log.
	[Fact]
	public void TutorialNpcShowsTheStepOfThePlayersProgress()
	{
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession())
		using (EnterTheMine(session))
		{
			TouchTheTrainer();
			GameObject canvas = null;
			Assert.True(EngineLoop.StepUntil(() => (canvas = GameObject.Find("TutorialCanvas(Clone)")) != null, 100));
			Assert.Equal(TutorialManager.TutorialProgress.FIELD_IN, TutorialManager.inst.m_Progress);
			Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated() && FieldPlayTests.PagedText("messageText") != "", 200));
			Assert.Equal("Welcome to the mine. I will teach you how to move and fight.", FieldPlayTests.PagedText("messageText"));
			Assert.True(SceneManager.invalidGamePlay);

			FieldPlayTests.Skip();
			Assert.True(EngineLoop.StepUntil(() => canvas == null && !SceneManager.invalidGamePlay, 100));
			Func<TutorialManager.TutorialProgress> saved = () => (TutorialManager.TutorialProgress)PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + "__TUTORIAL_PROGRESS");
			Assert.Equal(TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE, saved());

			// Touched again, the trainer gives the movement lesson: its words, tapped, ask whether to
			// listen; not listened to, the question whether to try it answered no, the lesson ends and
			// play comes back at the same step.
			NotListenedTo();
			FieldSession.Press("Button_NG");
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			Assert.Equal(TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE, saved());

			// Listened to and tapped, the lesson saves the progress at the attack lesson.
			FieldSession.Touch("Trainer");
			Assert.Equal("First, let us learn to move.", Words());
			Read();
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<TutorialSkipWindow>() != null, 100));
			Assert.True(Taps.Press("Button_OK"));
			Assert.Equal("Touch the ground to walk there, or drag the pad to move.", Words());
			Read();
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			Assert.Equal(TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK, saved());

			// The attack and shortcut lessons.
			FieldSession.Touch("Trainer");
			Assert.Equal("Press the attack button to strike the monster in front of you.", Words());
			Read();
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			Assert.Equal(TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT, saved());
			FieldSession.Touch("Trainer");
			Assert.StartsWith("Put skills and items on the shortcut bar.", Words());
			Read();
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			Assert.Equal(TutorialManager.TutorialProgress.CONTROL_RE_TUTORIAL, saved());

			// The menu lesson: its attack button tells of the attack; its next button ends the menu,
			// saving the battle lesson, and the battle question answered yes brings the monster.
			FieldSession.Touch("Trainer");
			FieldSession.Press("ButtonAttack");
			Assert.Equal("Press the attack button to strike the monster in front of you.", Words());
			Read();
			FieldSession.Press("ButtonNext");
			Assert.Equal("That is all about the menu. Here are some potions for the way.", Words());
			Read();
			Assert.Equal(TutorialManager.TutorialProgress.BATTLE_TUTORIAL, saved());
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<YesNoWindow>() != null, 100));
			Assert.Equal("Do you want to try a battle?", Object.FindObjectOfType<YesNoWindow>().MessageLabel.text);
			// Declined, the lesson is skipped; the trainer touched again asks again, and yes brings the monster.
			FieldSession.Press("Button_NG");
			Assert.Equal("The battle lesson is skipped. Go on to the town.", Words());
			Read();
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			FieldSession.Touch("Trainer");
			FieldSession.Press("Button_OK");
			Assert.Equal("A monster appears. Beat it with the attack button.", Words());
			Read();
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			// Beaten by the monster (the server's hit on the player), the player is at the retry: revived
			// (the server's command), the trainer touched shows the retry window, whose retry button
			// brings the monster again.
			var log = new System.IO.StringWriter();
			session.Server.LogTo = log;
			session.Server.Push(PacketType.PACKET_TYPE_HITSKILL, (output) =>
			{
				output.WriteByte((byte)PlayerController.inst.seatId);
				output.WriteInt(0);
				output.WriteInt(100);
				output.WriteByte(0);
			});
			Assert.True(EngineLoop.StepUntil(() => saved() == TutorialManager.TutorialProgress.BATTLE_RETRY, 200, 5));
			session.Server.Push(PacketType.PACKET_TYPE_COMMAND, (output) =>
			{
				output.WriteStdString(Module.gxm<string>(376832458u), false);
				output.WriteStdString((byte)PlayerController.inst.seatId + " 0", true);
			});
			Assert.True(EngineLoop.StepUntil(() => !PlayerController.inst.isDead && !SceneManager.invalidGamePlay, 200, 5));
			FieldSession.Touch("Trainer");
			FieldSession.Press("ButtonRetry");
			Assert.True(EngineLoop.StepUntil(() => { lock (log) return log.ToString().Contains("PACKET_TYPE_TUTORIAL_SPECIAL"); }, 200, 5));
			Assert.Equal(TutorialManager.TutorialProgress.BATTLE, TutorialManager.inst.m_Progress);

			// The monster the server brings (its place, then its info as the client asks it), beaten
			// by the server's hit, ends the tutorial.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRINFO, (request) =>
			{
				int seat = request.ReadByte();
				session.Server.Push(PacketType.PACKET_TYPE_MOBINFO, (output) =>
				{
					output.WriteByte(seat);
					output.WriteInt(500);
					output.WriteJavaFloat(1f);
					output.WriteJavaFloat(1f);
					output.WriteJavaFloat(1f);
					output.WriteByte((int)GameConstants.TeamType.NONE);
					output.WriteByte(100);
					output.WriteShort(1);
				});
				return null;
			});
			int frames = 0;
			Assert.True(EngineLoop.StepUntil(() =>
			{
				if (frames++ % 20 == 0)
				{
					session.Server.Push(PacketType.PACKET_TYPE_MOVE_POS, (output) =>
					{
						output.WriteByte(101);
						foreach (float at in new[] { 0f, 0f, 3f })
						{
							output.WriteJavaFloat(at);
						}
					});
				}
				return SceneManager.mobManager.GetMobBySeatId((SeatNo)101)?.overheadPanel != null;
			}, 2000, 5));
			session.Server.Push(PacketType.PACKET_TYPE_HITSKILL, (output) =>
			{
				output.WriteByte(101);
				output.WriteInt(0);
				output.WriteInt(100);
				output.WriteByte(0);
			});
			Assert.True(EngineLoop.StepUntil(() => saved() == TutorialManager.TutorialProgress.TUTORIAL_END, 200, 5));

			// Touched at the end, the trainer's closing words from the tutorial's text table (the start's
			// data) hold play; read, play comes back with the lobby's notice in the chat log.
			FieldSession.Touch("Trainer");
			Assert.Equal("That is all I can teach you. Go on to the town.", Words());
			Assert.True(SceneManager.invalidGamePlay);
			Read();
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			ChatElement notice = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal(ChatType.SYSTEM, notice.chat_type.type);
			Assert.Contains(FieldSpecialInfo.SystemFieldLoby.fieldId.ToString(), notice.message);
		}
		PlayerPrefs.DeleteAll();
	}

	// The map change the server pushes to the mine, one of the tutorial's fields (the
	// shipped constants), ends in a login that starts the tutorial flow: its step for coming into
	// the mine is recorded as played, and its message (shown as text) holds play until it is read.
	// The movement lesson then not listened to, its try moves the player to the lobby's field; back in
	// the mine, its exit asks to leave the tutorial, and yes takes the player to the town.
	[Fact]
	public void LoginToTheMineStartsTheTutorialFlowWithItsMessage()
	{
		PlayerPrefs.DeleteAll();
		using (var session = FieldPlayTests.Field())
		{
			using (EnterTheMine(session))
			{
				Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated(), 200));
				Assert.Equal("This is the mine. Take the quests on the board to go on.", FieldPlayTests.PagedText("messageText"));
				Assert.Equal("Skip", FieldPlayTests.PagedText("skipButtonText"));
				Assert.NotNull(TutorialFlowManager.instance);
				Assert.Equal(1, PlayerPrefs.GetInt("tutorialDone11" + PlayerController.inst.fieldPlayer.playerNo));
				Assert.True(SceneManager.invalidGamePlay);

				// The message read (closed by its skip button) gives play back.
				FieldPlayTests.Skip();
				Assert.False(SceneManager.invalidGamePlay);

				// The trainer's first words read, the movement lesson not listened to and its try taken: its
				// words (the tutorial's text table) tell of the lobby, and the trainer's move (FieldMove)
				// lands the player on the lobby's field.
				FieldSession.Touch("Trainer");
				Assert.True(EngineLoop.StepUntil(() => UGUI.PagedMessageWindow.IsCreated() && FieldPlayTests.PagedText("messageText") != "", 200));
				FieldPlayTests.Skip();
				Assert.True(EngineLoop.StepUntil(() => TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE && !SceneManager.invalidGamePlay, 100));
				NotListenedTo();
				FieldSession.Press("Button_OK");
				Assert.Equal("Then try it yourself: you will be taken to the lobby to practise moving.", Words());
				Read();
				Assert.True(new FieldPlayTests.MapLogin(FieldSpecialInfo.SystemFieldLoby.fieldId).Entered());

				// Back in the mine (the server's move), its exit touched asks whether to leave the tutorial;
				// yes sets the home on the server and takes the player to the town, the lobby's field 1.
				EnterTheMine(session);
				var town = new FieldPlayTests.MapLogin(1);
				FieldSession.Touch("Exit Guide");
				CharacterTests.Tap<YesNoExec>("Button_Yes", (ask) =>
				{
					string[] words = Array.ConvertAll(ask.GetComponentsInChildren<UILabel>(), label => label.text);
					Assert.Contains("Leave the Tutorial", words);
					Assert.Contains("Leave the tutorial and go to the town?", words);
				});
				Assert.True(town.Entered());
				Assert.Equal(1, session.Server.Account.HomeFieldNo);
			}
		}
		PlayerPrefs.DeleteAll();
	}

	// The login to a field starts the tutorial flow only where the shipped constant table names
	// that field as one of the tutorial's.
	[Fact]
	public void TutorialFlowStartsOnlyOnTheFieldsTheConstantTableNames()
	{
		using (FieldPlayTests.Field())
		{
			Assert.True(TutorialFlowManager.IsGeneratable(20100));
			Assert.True(TutorialFlowManager.IsGeneratable(20002));
			Assert.True(TutorialFlowManager.IsGeneratable(10002));
			Assert.False(TutorialFlowManager.IsGeneratable(1));
		}
	}
}
