/// <summary>
/// Reads a result code and a list of sold items, each a 64-bit item uid, an item number and an
/// amount, exposing both through read-only properties.
/// </summary>
public class SellSomeItemsResponsePacket : ResponsePacket
{
	private ServerApiResult result;
	private SellItemData[] successSellItems;

	public SellSomeItemsResponsePacket()
	{
		// Result starts as failure, so a packet that is never read reports failure.
		result = ServerApiResult.GAMEAPIRESULT_FAIL;
	}

	public ServerApiResult Result { get { return result; } }
	
	public SellItemData[] SuccessSellItems {  get { return successSellItems; } }
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result			= (ServerApiResult) response.ReadInt();
		int successCount = response.ReadInt();
		// Each slot is filled through SuccessSellItems, which returns this same array.
		successSellItems = new SellItemData[successCount];
		for (int i = 0; i < successCount; i++)
		{
			long itemUid = response.ReadLongLong();
			int itemNo = response.ReadInt();
			int sellAmount = response.ReadInt();

			SuccessSellItems[i] = new SellItemData(itemUid, itemNo, sellAmount);
		}
		
		return true;
	}
}

/// <summary>
/// Immutable sold-item record whose fields are set once in the constructor.
/// </summary>
public struct SellItemData
{
	public readonly long itemUid;
	public readonly int itemNo;
	public readonly int amount;

	public SellItemData(long itemUid, int itemNo, int amount)
	{
		this.itemUid = itemUid;
		this.itemNo = itemNo;
		this.amount = amount;
	}
}
