/// <summary>
/// The result of using a bought product.
/// </summary>
public class ShopProductConsumeResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
