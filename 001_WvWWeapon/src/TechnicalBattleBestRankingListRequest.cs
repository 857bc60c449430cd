/// <summary>
/// Requests the best ranking list for a course. course is cast to one byte, so only 0–255 pass
/// unchanged, and is_last_week follows as a bool.
/// </summary>
public class TechnicalBattleBestRankingListRequest : RequestPacket
{
	public TechnicalBattleBestRankingListRequest(int course, bool is_last_week)
	{
		this.course = course;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_BEST_RANKING_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.course);
		request.WriteBool(this.is_last_week);
	}

	private int course;

	private bool is_last_week;
}
