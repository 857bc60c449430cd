/// <summary>
/// Info types of the event packets.
/// </summary>
public static class EventPacketDefine
{
	/// <summary>
	/// A guild of an alliance in the ASF guild battle and the cores it broke.
	/// </summary>
	public struct AsfGuildBattleGuildInfo
	{
		public int guildNo;
		public string guildName;
		public int coreKillCount;
	}

	/// <summary>
	/// An alliance's row of the ASF guild battle ranking, with its guilds.
	/// </summary>
	public struct AsfGuildBattleRankingInfo
	{
		public int rank;
		public int leaderGuildNo;
		public string leaderGuildName;
		public int totalCoreKillCount;
		public AsfGuildBattleGuildInfo[] guildData;
	}

	/// <summary>
	/// A team of the Nico event: its side, name, score and icon.
	/// </summary>
	public struct NicoTeamDetailInfo
	{
		public GameConstants.TeamType TeamType;
		public string Name;
		public int Score;
		public string ViewIconPath;
	}

	/// <summary>
	/// A team's score in the Nico event.
	/// </summary>
	public struct NicoTeamScoreInfo
	{
		public GameConstants.TeamType TeamType;
		public int Score;
	}
}
