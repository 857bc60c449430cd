/// <summary>
/// Decodes one int from the response as a ServerApiResult into result.
/// </summary>
public class SyvodexRetrieveResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public SyvodexRetrieveResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
