/// <summary>
/// Requests the total point ranking event result; nothing follows the packet type.
/// </summary>
public class TotalPointRankingEventResultRequestPacket : RequestPacket
{
	public TotalPointRankingEventResultRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
