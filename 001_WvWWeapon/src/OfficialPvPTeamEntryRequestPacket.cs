/// <summary>
/// Enters a team for an official PvP tournament by writing the team name string, then the
/// tournament number as an int.
/// </summary>
public class OfficialPvPTeamEntryRequestPacket : RequestPacket
{
	public OfficialPvPTeamEntryRequestPacket(string teamNameW, int torW)
	{
		this.teamName = teamNameW;
		this.tournamentNo = torW;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_ENTRY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.teamName, false);
		request.WriteInt(this.tournamentNo);
	}

	public string teamName;

	public int tournamentNo;
}
