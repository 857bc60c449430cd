/// <summary>
/// Reads a result code, followed by the summed sale price as an integer.
/// </summary>
public class PetSellResponse : ResponsePacket
{
	public ServerApiResult result;

	public int sum_price;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		sum_price = response.ReadInt();
		return true;
	}
}
