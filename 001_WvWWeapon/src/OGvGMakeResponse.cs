/// <summary>
/// The result of entering a guild team in the official tournament.
/// </summary>
public class OGvGMakeResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
