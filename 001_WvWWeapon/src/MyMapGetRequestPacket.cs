/// <summary>
/// Sends PACKET_TYPE_MYMAPGET with the deck index as its only body value, written as an int.
/// </summary>
public class MyMapGetRequestPacket : RequestPacket
{
	public int deckIndex;

	public MyMapGetRequestPacket(int in_deckIndex)
	{
		deckIndex = in_deckIndex;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYMAPGET; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(deckIndex);
	}
}
