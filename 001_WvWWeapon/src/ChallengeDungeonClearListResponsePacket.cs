/*
 * Reads a count via ReadShortAsInt, then that many pairs of mission number and best clear time in
 * milliseconds.
 */
using System. Collections. Generic;

public class ChallengeDungeonClearListResponsePacket : ResponsePacket
{
	public DungeonClearInfo[] infoS = new DungeonClearInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new DungeonClearInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].mission_no = response.ReadInt();
			infoS[i].best_clear_time_ms = response.ReadInt();
		}
		return true;
	}
}
