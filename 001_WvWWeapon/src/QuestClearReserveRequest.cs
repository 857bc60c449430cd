/// <summary>
/// Reserves a quest clear for one quest id, written as the only int in the body.
/// </summary>
public class QuestClearReserveRequest : RequestPacket
{
	public QuestClearReserveRequest(int _quest_id)
	{
		this.quest_id = _quest_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_QUEST_CLEAR_RESERVE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.quest_id);
	}

	private int quest_id;
}
