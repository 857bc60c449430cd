/// <summary>
/// Reads one int and keeps it, cast to ServerApiResult, in result.
/// </summary>
public class SyvodexDepositResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public SyvodexDepositResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
