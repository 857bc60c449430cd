/// <summary>
/// Requests total point ranking event rankings by writing startIndex, then dataCount, as ints. For
/// example, (20, 10) writes 20 then 10.
/// </summary>
public class TotalPointRankingEventRankingRequestPacket : RequestPacket
{
	public TotalPointRankingEventRankingRequestPacket(int in_startIndex, int in_dataCount)
	{
		this.startIndex = in_startIndex;
		this.dataCount = in_dataCount;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TOTAL_POINT_RANKING_EVENT_RANKING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.startIndex);
		request.WriteInt(this.dataCount);
	}

	private int startIndex;

	private int dataCount;
}
