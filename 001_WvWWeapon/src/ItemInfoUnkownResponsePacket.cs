/// <summary>
/// Reads an item-info reply that carries only the item's 8-byte unique number.
/// </summary>
public class ItemInfoUnkownResponsePacket : ResponsePacket
{
	public long inUniqueNo;

	public ItemInfoUnkownResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inUniqueNo = response.ReadLongLong();
		return true;
	}
}
