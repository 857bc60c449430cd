/// <summary>
/// Builds the request that sends one address string. WriteRequestBody writes that address with
/// WriteStdString and flag false, and it is the only body field.
/// </summary>
public class AddressVirtualCurrencyRequestPacket : RequestPacket
{
	public AddressVirtualCurrencyRequestPacket(string _address)
	{
		this.address = _address;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_ADDRESS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.address, false);
	}

	private string address;
}
