/// <summary>
/// Reads a league entry result code followed by a wait time, which by its name is in seconds.
/// </summary>
public class LeagueEntryResponse : ResponsePacket
{
	public ServerApiResult result;

	public int waitDuration_sec;

	public LeagueEntryResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.waitDuration_sec = response.ReadInt();
		return true;
	}
}
