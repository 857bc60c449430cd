/// <summary>
/// Reads a matching result code and a wait time, which by its name is in seconds.
/// </summary>
public class LeagueMatchingInfoResponse : ResponsePacket
{
	public ServerApiResult result;

	public int waitDuration_sec;

	public LeagueMatchingInfoResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.waitDuration_sec = response.ReadInt();
		return true;
	}
}
