/// <summary>
/// Reuses the garage paging request for inventories, passing version 5 on an old-version server and
/// 6 otherwise.
/// </summary>
public class InventoryListByPageRequest : GarageListByPageRequest
{
	public InventoryListByPageRequest(InventoryType type, int page_) : base(type, page_, (!GameSystemBase.isOldVerServer) ? (short)6 : (short)5)
	{
	}

	public override PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE;
		}
	}
}
