public class MyMapAbilityRequestPacket : RequestPacket
{
	public MyMapAbilityRequestPacket()
	{
	}

	/// <summary>
	/// This type is the logout packet type, and the body is empty.
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LOGOUT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
