/// <summary>
/// Builds the virtual currency apply request from an event number, an item uid and a lot value.
/// They are written in that order as an int, a 64-bit long and an int.
/// </summary>
public class ApplyVirtualCurrencyRequestPacket : RequestPacket
{
	public ApplyVirtualCurrencyRequestPacket(int _eventNo, long _itemUid, int _lot)
	{
		this.eventNo = _eventNo;
		this.itemUid = _itemUid;
		this.lot = _lot;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_APPLY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.eventNo);
		request.WriteLongLong(this.itemUid);
		request.WriteInt(this.lot);
	}

	private int eventNo;

	private long itemUid;

	private int lot;
}
