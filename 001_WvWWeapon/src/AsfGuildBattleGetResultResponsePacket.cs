/// <summary>
/// The ASF guild battle ranking: the character's alliance, then a short count of alliances, each
/// with a byte count of its guilds.
/// </summary>
public class AsfGuildBattleGetResultResponsePacket : ResponsePacket
{
	public int myRank;

	public int myTotalCoreKill;

	public int myLeaderGuildNo;

	public string myLeaderGuildName = string.Empty;

	/// <summary>
	/// Starts empty rather than null, so the array can be iterated before any response has been
	/// read.
	/// </summary>
	public EventPacketDefine.AsfGuildBattleRankingInfo[] infoS = new EventPacketDefine.AsfGuildBattleRankingInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		myRank = response.ReadInt();
		myTotalCoreKill = response.ReadInt();
		myLeaderGuildNo = response.ReadInt();
		myLeaderGuildName = response.ReadStdString();
		// The alliance count is read as an unsigned short, 0 to 65535, and each alliance's guilds
		// follow straight after its own fields, so the reads must nest in this order.
		infoS = new EventPacketDefine.AsfGuildBattleRankingInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].rank = response.ReadInt();
			infoS[i].leaderGuildNo = response.ReadInt();
			infoS[i].leaderGuildName = response.ReadStdString();
			infoS[i].totalCoreKillCount = response.ReadInt();
			// infoS holds structs, so the guild array is assigned through the indexer into the
			// stored element itself; the one-byte count limits an alliance to 255 guilds.
			infoS[i].guildData = new EventPacketDefine.AsfGuildBattleGuildInfo[response.ReadByteAsInt()];
			for (int j = 0; j < infoS[i].guildData.Length; j++)
			{
				infoS[i].guildData[j].guildNo = response.ReadInt();
				infoS[i].guildData[j].guildName = response.ReadStdString();
				infoS[i].guildData[j].coreKillCount = response.ReadInt();
			}
		}
		return true;
	}
}
