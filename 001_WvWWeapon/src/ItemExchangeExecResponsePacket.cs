/// <summary>
/// Reads the outcome of an item exchange, a single integer cast to ServerApiResult.
/// </summary>
public class ItemExchangeExecResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	public ItemExchangeExecResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
