/// <summary>
/// Asks for the character's score in the 2015-09 event; no body.
/// </summary>
public class Event201509GetScoreRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EVENT201509_GET_SCORE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
