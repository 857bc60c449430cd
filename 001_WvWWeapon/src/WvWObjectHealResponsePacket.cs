/// <summary>
/// Parses the result code alone and reports success.
/// </summary>
public class WvWObjectHealResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
