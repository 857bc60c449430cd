public class MyMapAbilityRequestPacket : RequestPacket
{
	public MyMapAbilityRequestPacket()
	{
	}

	/// <summary>
	/// Asks for the maps and monsters the player may put in a my map; the body is empty.
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYMAPABILITY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
