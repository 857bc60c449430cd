/// <summary>
/// Reads a single integer result code when a Gv entry-ready is cancelled.
/// </summary>
public class LeagueGvEntryReadyCancelResponse : ResponsePacket
{
	public ServerApiResult result;

	public LeagueGvEntryReadyCancelResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
