/// <summary>
/// Requests initial total point ranking event data; the body has no fields.
/// </summary>
public class TotalPointRankingEventDataInitRequest : RequestPacket
{
	public TotalPointRankingEventDataInitRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_INIT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
