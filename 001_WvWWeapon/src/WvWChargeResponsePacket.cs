/// <summary>
/// Reads a result code, then the crystal amount gained as an integer.
/// </summary>
public class WvWChargeResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public int get_crystal;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		get_crystal = response.ReadInt();
		return true;
	}
}
