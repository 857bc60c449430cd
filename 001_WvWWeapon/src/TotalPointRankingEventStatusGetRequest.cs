/// <summary>
/// Requests the total point ranking event status with an empty body.
/// </summary>
public class TotalPointRankingEventStatusGetRequest : RequestPacket
{
	public TotalPointRankingEventStatusGetRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_GET_STATUS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
