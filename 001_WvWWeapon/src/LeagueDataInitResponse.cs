/// <summary>
/// Reads a single integer result code for the league data reset.
/// </summary>
public class LeagueDataInitResponse : ResponsePacket
{
	public ServerApiResult result;

	public LeagueDataInitResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
