/// <summary>
/// Parses a single integer into result; no other payload is read.
/// </summary>
public class WvWTransportFieldResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
