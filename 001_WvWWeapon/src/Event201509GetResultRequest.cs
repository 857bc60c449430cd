/// <summary>
/// Asks for the 2015-09 event ranking; no body.
/// </summary>
public class Event201509GetResultRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EVENT201509_GET_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
