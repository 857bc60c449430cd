/// <summary>
/// Finishes a quest by writing the quest id, each selected finish item uid as a 64-bit long, the
/// open-item flag, then the campaign id.
/// </summary>
public class QuestFinishRequest : RequestPacket
{
	public QuestFinishRequest(int _quest_id, long[] _finishItemSelect, bool _useOpenItem, int _campaignId)
	{
		this.quest_id = _quest_id;
		this.finishItemSelect = _finishItemSelect;
		this.useOpenItem = _useOpenItem;
		this.campaign_id = _campaignId;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_QUEST_FINISH;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.quest_id);
		// No element count is written before the uids, and an empty array writes none.
		// finishItemSelect must be non-null, or the foreach throws.
		foreach (long v in this.finishItemSelect)
		{
			request.WriteLongLong(v);
		}
		request.WriteBool(this.useOpenItem);
		request.WriteInt(this.campaign_id);
	}

	private int quest_id;

	private long[] finishItemSelect;

	private bool useOpenItem;

	private int campaign_id;
}
