/*
 * Sends text commands to the server through NetManager.inst, joining the arguments into one
 * space-separated string. The Call variants return a coroutine that waits for a CommandPacket
 * whose command name matches, then passes the reply's arguments, split on spaces, to the callback.
 * The Request variants only send and do not wait. The Debug variants use DebugCommandRequestPacket
 * instead of CommandRequestPacket.
 */
using UnityEngine;

public class GameCommandApi
{
	public static Coroutine CallDebugCommand(
		System.Action<string[]> dst,
		string command,
		params object[] argS)
	{
		// Arguments are joined with single spaces, so (3, "a", 1.5) becomes "3 a 1.5" and an empty
		// argS gives "".
		string all_args = "";
		for (int i = 0; i < argS.Length; ++i)
		{
			if (i != 0)
				all_args = all_args + " ";
			all_args = all_args + argS[i];
		}
		return NetManager.inst.ExchangePacketWithTrap<CommandPacket>(
			(packet) =>
			{
				// An empty reply string still yields a one-element array holding "".
				dst(packet.all_args.Split(' '));
			},
			new DebugCommandRequestPacket(command, all_args),
			(uword) =>
			{
				// Only the command name is compared, not the arguments.
				return uword.command == command;
			});
	}

	public static Coroutine CallCommand(
		System.Action<string[]> dst,
		string command,
		params object[] argS)
	{
		string all_args = "";
		for (int i = 0; i < argS.Length; ++i)
		{
			if (i != 0)
				all_args = all_args + " ";
			all_args = all_args + argS[i];
		}
		return NetManager.inst.ExchangePacketWithTrap<CommandPacket>(
			(packet) =>
			{
				dst(packet.all_args.Split(' '));
			},
			new CommandRequestPacket(command, all_args),
			(uword) =>
			{
				return uword.command == command;
			});
	}

	public static Coroutine CallCommand_WaitDialog(
		System.Action<string[]> dst,
		System.Action cancel,
		string command,
		params object[] argS)
	{
		string all_args = "";
		for (int i = 0; i < argS.Length; ++i)
		{
			if (i != 0)
				all_args = all_args + " ";
			all_args = all_args + argS[i];
		}
		return NetManager.inst.ExchangePacketWithTrapAndDialog<CommandPacket>(
			(packet) =>
			{
				dst(packet.all_args.Split(' '));
			},
			cancel,
			new CommandRequestPacket(command, all_args),
			(uword) =>
			{
				return uword.command == command;
			});
	}

	/// <summary>フィールドの移動のコマンド. 引数はフィールド番号、続けて位置 x, y, z と向き.</summary>
	public const string COMMAND_CHANGE_MAP = "ChangeMap";

	public static void RequestCommand(
		string command,
		params object[] argS)
	{
		string all_args = "";
		for (int i = 0; i < argS.Length; ++i)
		{
			if (i != 0)
				all_args = all_args + " ";
			all_args = all_args + argS[i];
		}
		// If NetManager.inst is null, the request is silently dropped; RequestDebugCommand has no
		// such guard.
		NetManager.inst?.SendPacket(
			new CommandRequestPacket(command, all_args),
			true);
	}

	public static void RequestDebugCommand(
		string command,
		params object[] argS)
	{
		string all_args = "";
		for (int i = 0; i < argS.Length; ++i)
		{
			if (i != 0)
				all_args = all_args + " ";
			all_args = all_args + argS[i];
		}
		NetManager.inst.SendPacket(
			new DebugCommandRequestPacket(command, all_args),
			true);
	}

	public static void RequestDebugEvalSkillCommand(
		SeatNo tgt_id,
		Vector3 tgt_pos,
		string script)
	{
		// The values fill the format string in order: seat, x, y, z, script.
		NetManager.inst.SendPacket(
			new DebugCommandRequestPacket(
				"eval_skill",
				"{0} {1} {2} {3} {4}",
				tgt_id,
				tgt_pos.x,
				tgt_pos.y,
				tgt_pos.z,
				script),
			true);
	}

	public static void RequestDebugEvalDamagedSkillCommand(
		SeatNo tgt_id,
		Vector3 tgt_pos,
		string script)
	{
		NetManager.inst.SendPacket(
			new DebugCommandRequestPacket(
				"eval_damaged_skill",
				"{0} {1} {2} {3} {4}",
				tgt_id,
				tgt_pos.x,
				tgt_pos.y,
				tgt_pos.z,
				script),
			true);
	}

	public static void RequestDebugSpeedChange(
		float x)
	{
		// For x = 2, v = 4 and t = 10, which gives ApplySpeedUpBuff(100, 300, 900, 100); for x ≤
		// 1, the last three values are 0, 0, 100.
		float v = x > 1 ? 4 : 1;
		float t = x > 1 ? 10 : 1;
		PlayerController player = PlayerController.inst;
		RequestDebugEvalSkillCommand(player.seatId, player.transform.position,
			$"ApplySpeedUpBuff({(x - 1) * 100}, {(v - 1) * 100}, {(t - 1) * 100}, 100)");
	}
}
