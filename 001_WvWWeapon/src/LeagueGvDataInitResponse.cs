/// <summary>
/// Reads one integer result code in reply to the Gv data reset request.
/// </summary>
public class LeagueGvDataInitResponse : ResponsePacket
{
	public ServerApiResult result;

	public LeagueGvDataInitResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
