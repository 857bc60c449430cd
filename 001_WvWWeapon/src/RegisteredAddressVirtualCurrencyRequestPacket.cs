/// <summary>
/// Requests the registered virtual currency address; no body fields follow the packet type.
/// </summary>
public class RegisteredAddressVirtualCurrencyRequestPacket : RequestPacket
{
	public RegisteredAddressVirtualCurrencyRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_REGISTERED_ADDRESS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
