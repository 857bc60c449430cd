/// <summary>
/// Uses a stamina recovery item in the total point ranking event, identified by item_no, the only
/// int written.
/// </summary>
public class TotalPointRankingEventStaminaRecoverItemUseRequestPacket : RequestPacket
{
	public TotalPointRankingEventStaminaRecoverItemUseRequestPacket(int item_no)
	{
		this.item_no = item_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_STAMINA_RECOVER_ITEM_USE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.item_no);
	}

	private int item_no;
}
