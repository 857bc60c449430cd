/*
 * Decodes a 16-bit count of RoundInfo entries, each a sport number, a 16-bit round number widened
 * to int, entry and fighting flags, remaining time, and 16-bit join amount and limit.
 */
using System;

public class SportGetRoundInfoResponse : ResponsePacket
{
	public struct RoundInfo
	{
		public int SportNo;

		public int RoundNo;

		public bool IsEntry;

		public bool IsFighting;

		public TimeSpan RestTime;

		public int JoinAmount;

		public int JoinLimit;
	}

	public SportGetRoundInfoResponse.RoundInfo[] InfoS;

	public SportGetRoundInfoResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		InfoS = new SportGetRoundInfoResponse.RoundInfo[response.ReadShort()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].SportNo = response.ReadInt();
			InfoS[i].RoundNo = response.ReadShortAsInt();
			InfoS[i].IsEntry = response.ReadBool();
			InfoS[i].IsFighting = response.ReadBool();
			// Seconds arrive as an int and become a TimeSpan; 90 gives 1 minute 30 seconds.
			InfoS[i].RestTime = TimeSpan.FromSeconds((double)response.ReadInt());
			InfoS[i].JoinAmount = response.ReadShortAsInt();
			InfoS[i].JoinLimit = response.ReadShortAsInt();
		}
		return true;
	}
}
