using UnityEngine;
using Xunit;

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

	// Job 14: the mine's trainer, touched, plays the step the player's saved progress is at (the
	// field scene holds the tutorial manager): a player just come in gets the tutorial's canvas with
	// its first step, the trainer's first words in the paged message window, which hold play; the
	// window's skip button closes them, the step saves the progress at the movement lesson and
	// closes the canvas, and play comes back.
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
			Assert.Equal((int)TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE, PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + "__TUTORIAL_PROGRESS"));

			// Touched again, the trainer gives the movement lesson: its words, tapped, ask whether to
			// listen; listened to and tapped, the lesson saves the progress at the attack lesson.
			FieldSession.Touch("Trainer");
			Assert.True(EngineLoop.StepUntil(() => TutorialPagedMessageWindow.IsCreate(), 100));
			Assert.Equal("First, let us learn to move.", TutorialPagedMessageWindow.inst.GetComponentInChildren<UITextList>(true).textLabel.text);
			Taps.Press(TutorialPagedMessageWindow.inst.gameObject);
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectOfType<TutorialSkipWindow>() != null, 100));
			Assert.True(Taps.Press("Button_OK"));
			Assert.True(EngineLoop.StepUntil(() => TutorialPagedMessageWindow.IsCreate(), 100));
			Assert.Equal("Touch the ground to walk there, or drag the pad to move.", TutorialPagedMessageWindow.inst.GetComponentInChildren<UITextList>(true).textLabel.text);
			Taps.Press(TutorialPagedMessageWindow.inst.gameObject);
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			Assert.Equal((int)TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK, PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + "__TUTORIAL_PROGRESS"));
		}
		PlayerPrefs.DeleteAll();
	}

	// Job 14: the mine's trainer touched at the tutorial's end (the player's saved progress) shows
	// the tutorial's closing message from its text table (the start's data) in the tutorial's
	// message window, holding play; once it is read, play comes back with the lobby's notice in the
	// chat log.
	[Fact]
	public void TutorialNpcAtTheEndShowsTheClosingMessage()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt(1 + "__TUTORIAL_PROGRESS", (int)TutorialManager.TutorialProgress.TUTORIAL_END);
		using (var session = new FieldSession())
		using (EnterTheMine(session))
		{
			TouchTheTrainer();
			Assert.True(EngineLoop.StepUntil(() => TutorialPagedMessageWindow.IsCreate(), 100));
			Assert.Equal("That is all I can teach you. Go on to the town.", TutorialPagedMessageWindow.inst.GetComponentInChildren<UITextList>(true).textLabel.text);
			Assert.True(SceneManager.invalidGamePlay);

			// The window tapped after its last page closes.
			Taps.Press(TutorialPagedMessageWindow.inst.gameObject);
			Assert.True(EngineLoop.StepUntil(() => !SceneManager.invalidGamePlay, 100));
			Assert.False(TutorialPagedMessageWindow.IsCreate());
			ChatElement notice = Assert.Single(GameSystem.inst.chatDatas.allLogDatas);
			Assert.Equal(ChatType.SYSTEM, notice.chat_type.type);
			Assert.Contains(FieldSpecialInfo.SystemFieldLoby.fieldId.ToString(), notice.message);
		}
		PlayerPrefs.DeleteAll();
	}

	// Job 14: the map change the server pushes to the mine, one of the tutorial's fields (the
	// shipped constants), ends in a login that starts the tutorial flow: its step for coming into
	// the mine is recorded as played, and its message (shown as text) holds play until it is read.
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
