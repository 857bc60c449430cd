/// <summary>
/// Requests the accepted quest list; the body is empty.
/// </summary>
public class QuestAcceptListRequest : RequestPacket
{
	public QuestAcceptListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
