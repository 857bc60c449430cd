/// <summary>
/// Reads a result code and then an integer item id, in that order.
/// </summary>
public class CollectBookGetPaperResisteredIdResponse : ResponsePacket
{
	public ServerApiResult result;

	public int item_id;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		item_id = response.ReadInt();
		return true;
	}
}
