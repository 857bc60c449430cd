/// <summary>
/// Requests a random quest auto-accept tied to a trigger quest id. The body is that id as an int,
/// then the cache_update flag as a bool.
/// </summary>
public class QuestRandomAutoAcceptRequest : RequestPacket
{
	public QuestRandomAutoAcceptRequest(int trigger_quest_id, bool cache_update)
	{
		this.trigger_quest_id = trigger_quest_id;
		this.cache_update = cache_update;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_QUEST_RANDOM_AUTO_ACCEPT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.trigger_quest_id);
		request.WriteBool(this.cache_update);
	}

	private int trigger_quest_id;

	private bool cache_update;
}
