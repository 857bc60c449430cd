using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The field as FieldSession reaches it through the program's start and login, with the main UI
/// that the start made; a menu opens through its button on the main menu.
/// </summary>
sealed class MenuSession : IDisposable
{
	public readonly FieldSession Field;

	public GameServer.Server Server => Field.Server;

	/// <param name="content">What the server holds before the login (FieldSession's).</param>
	public MenuSession(Action<GameServer.Server> content = null)
	{
		Field = new FieldSession(content);
	}

	/// <summary>
	/// Opens a menu as the player does: presses its button on the main menu (Taps.Menu); the window
	/// manager open once it is made (or the one open before), or null.
	/// </summary>
	public GameObject Open(MainMenuExec.UIManagerKind kind)
	{
		Assert.True(EngineLoop.StepUntil(() => Taps.Menu(kind), 2000, 5), kind + " has no main-menu button shown");
		EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager != null, 100, 5);
		EngineLoop.Step(2);
		return GameSystem.inst.nowWindowManager;
	}

	/// <summary>
	/// The player's status as the server gives it (ChrStatResponsePacket): 100 HP and SP, the job,
	/// level 1, zeros for the rest.
	/// </summary>
	public void AnswerStatus(int jobNo)
	{
		Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(jobNo));
	}

	public void Dispose()
	{
		Field.Dispose();
	}
}
