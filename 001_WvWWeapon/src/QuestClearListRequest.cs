/// <summary>
/// Requests the cleared quest list with an empty body.
/// </summary>
public class QuestClearListRequest : RequestPacket
{
	public QuestClearListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_QUEST_CLEAR_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
