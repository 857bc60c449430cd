using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Play in the field through the own player's per-frame control (PlayerController.Update): the
/// touch stick walks the player, what it sends reaches the stand-in server.
/// </summary>
[Collection("Engine")]
public class FieldPlayTests
{
	// The field's player as the scene holds it: its character controller and camera, and the
	// target camera work.
	static FieldSession Field()
	{
		return new FieldSession((player) =>
		{
			player.AddComponent<CharacterController>();
			player.AddComponent<PlayerCamera>();
			new GameObject("TargetCameraWork").AddComponent<TargetCameraWork>();
		});
	}

	// The player's model as its asset holds it (the bone the body is measured from), the server
	// that it plays on, and the server's log, which lists each request it answered.
	static StringWriter Play(FieldSession session)
	{
		var model = new GameObject("model");
		model.AddComponent<Animation>();
		new GameObject("VIEW_MODEL_BONE").transform.SetParent(model.transform, false);
		session.Player.GetComponent<PlayerController>().SetAvatar(model, new AvatarDisplay());
		ServerInfo.currentServerInfo = new ServerInfo(false, 1, "stand-in", "localhost", session.Server.Port, string.Empty, string.Empty, "localhost/", ProxyWebSiteCode.Jp);
		var log = new StringWriter();
		session.Server.LogTo = log;
		EngineLoop.FixedFrameTime = 0.02f;
		SceneManager.invalidGamePlay = false;
		TouchButtonManager.Reset();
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
				EngineLoop.Step(2);
				Vector3 start = session.Player.transform.position;
				TouchButtonManager.SetAnalogData(0, new Vector2(0f, 1f));
				EngineLoop.Step(25);
				Vector3 moved = session.Player.transform.position - start;
				Assert.True(moved.z > 1f, "moved " + moved);
				Assert.True(Math.Abs(moved.x) < 0.01f);
				Assert.True(EngineLoop.StepUntil(() => Log(log).Contains("PACKET_TYPE_MOVE_DETAIL"), 500, 5));

				// Letting go stops it.
				TouchButtonManager.SetAnalogData(0, Vector2.zero);
				EngineLoop.Step(2);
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
}
