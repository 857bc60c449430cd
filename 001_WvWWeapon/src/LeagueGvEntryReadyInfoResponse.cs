/// <summary>
/// Reads Gv entry-ready status. A result code comes first, then a flag; only when the flag is true
/// are rank, queue counters, a character list and an optional minimum start count read.
/// </summary>
public class LeagueGvEntryReadyInfoResponse : ResponsePacket
{
	public LeagueGvEntryReadyChrInfo[] chrInfoS;

	public int entryStartMinNum;

	public int rank;

	public ServerApiResult result;

	public int waitMax;

	public int waitNum;

	public LeagueGvEntryReadyInfoResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		// With a false flag every other field keeps its default, so chrInfoS stays null and
		// entryStartMinNum stays 0.
		if (response.ReadBool())
		{
			this.rank = response.ReadInt();
			this.waitNum = response.ReadInt();
			this.waitMax = response.ReadInt();
			this.chrInfoS = new LeagueGvEntryReadyChrInfo[response.ReadShortAsInt()];
			for (int i = 0; i < this.chrInfoS.Length; i++)
			{
				LeagueGvEntryReadyChrInfo leagueGvEntryReadyChrInfo = default(LeagueGvEntryReadyChrInfo);
				leagueGvEntryReadyChrInfo.character_no = response.ReadInt();
				leagueGvEntryReadyChrInfo.name = response.ReadStdString(false);
				leagueGvEntryReadyChrInfo.level = response.ReadInt();
				leagueGvEntryReadyChrInfo.job_no = response.ReadInt();
				this.chrInfoS[i] = leagueGvEntryReadyChrInfo;
			}
			// When the payload has no trailing int, entryStartMinNum falls back to 3.
			this.entryStartMinNum = 3;
			if (!response.EndOfStream())
			{
				this.entryStartMinNum = response.ReadInt();
			}
		}
		return true;
	}
}
