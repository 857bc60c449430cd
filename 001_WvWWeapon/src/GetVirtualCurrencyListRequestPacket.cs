/// <summary>
/// Requests the virtual currency list for one shop number, which is the whole body as a single int.
/// </summary>
public class GetVirtualCurrencyListRequestPacket : RequestPacket
{
	public GetVirtualCurrencyListRequestPacket(int _shopNo)
	{
		this.shopNo = _shopNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.shopNo);
	}

	private int shopNo;
}
