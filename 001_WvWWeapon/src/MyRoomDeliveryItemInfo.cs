/// <summary>
/// Pairs a unique item id with a count for a delivery request. The one-argument constructor fixes
/// the count at 1.
/// </summary>
public class MyRoomDeliveryItemInfo
{
	private long unique_item_id;
	private int count;

	public MyRoomDeliveryItemInfo(long unique_item_id, int count)
	{
		this.unique_item_id = unique_item_id;
		this.count = count;
	}

	public MyRoomDeliveryItemInfo(long unique_item_id)
	{
		this.unique_item_id = unique_item_id;
		this.count = 1;
	}

	public long UniqueItemId
	{
		get { return unique_item_id; }
	}

	public int Count
	{
		get { return count; }
	}
}
