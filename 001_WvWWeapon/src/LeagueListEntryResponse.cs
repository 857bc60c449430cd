/// <summary>
/// Reads the league entry list as a short count of four-int records: the entry rule, rank, current
/// joiners and maximum joiners.
/// </summary>
public class LeagueListEntryResponse : ResponsePacket
{
	public LeagueEntryInfo[] infoS = new LeagueEntryInfo[0];

	public LeagueListEntryResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// A count of 0 yields an empty array rather than null.
		this.infoS = new LeagueEntryInfo[response.ReadShortAsInt()];
		for (int i = 0; i < this.infoS.Length; i++)
		{
			LeagueEntryInfo leagueEntryInfo = default(LeagueEntryInfo);
			leagueEntryInfo.entry_rule = response.ReadInt();
			leagueEntryInfo.rank = response.ReadInt();
			leagueEntryInfo.cur_join_num = response.ReadInt();
			leagueEntryInfo.max_join_num = response.ReadInt();
			this.infoS[i] = leagueEntryInfo;
		}
		return true;
	}
}
