/// <summary>
/// Sends PACKET_TYPE_MYMAPSELECT with the chosen index as its only body value, written as an int.
/// </summary>
public class MyMapSelectRequestPacket : RequestPacket
{
	private int outIndex;

	public MyMapSelectRequestPacket(int in_Index)
	{
		outIndex = in_Index;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYMAPSELECT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outIndex);
	}
}
