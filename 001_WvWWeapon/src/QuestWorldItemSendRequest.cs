/// <summary>
/// Sends world items for a quest: the quest id, the entry count, then for each entry its unique id
/// as a long, its item count as an int and its garage flag as a bool.
/// </summary>
public class QuestWorldItemSendRequest : RequestPacket
{
	public QuestWorldItemSendRequest(int _quest_id, QuestUtilInfo.WorldItemSendInfo[] _sendInfo)
	{
		this.quest_id = _quest_id;
		this.sendInfo = _sendInfo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_QUEST_WORLD_ITEM_SEND;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.quest_id);
		// sendInfo must be non-null; an empty array writes count 0 and no entries.
		request.WriteInt(this.sendInfo.Length);
		for (int i = 0; i < this.sendInfo.Length; i++)
		{
			request.WriteLongLong(this.sendInfo[i].uniqueID);
			request.WriteInt(this.sendInfo[i].itemCount);
			request.WriteBool(this.sendInfo[i].isGarage);
		}
	}

	private int quest_id;

	private QuestUtilInfo.WorldItemSendInfo[] sendInfo;
}
