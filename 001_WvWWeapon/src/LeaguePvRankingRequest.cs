/// <summary>
/// Requests a league ranking: the type as an int, the is_last flag as a bool, then the feature
/// number as an int.
/// </summary>
public class LeaguePvRankingRequest : RequestPacket
{
	private int type;

	private bool is_last;

	private int feature_no;

	public LeaguePvRankingRequest(int type, bool is_last, int feature_no)
	{
		this.type = type;
		this.is_last = is_last;
		this.feature_no = feature_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_PVP_RANKING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.type);
		request.WriteBool(this.is_last);
		request.WriteInt(this.feature_no);
	}
}
