/// <summary>
/// Requests a technical battle ranking by writing one tech id, then the is_last_week bool. Unlike
/// the best ranking request, the id is written as a full int.
/// </summary>
public class TechnicalBattleRankingRequestPacket : RequestPacket
{
	public TechnicalBattleRankingRequestPacket(int tech_id, bool is_last_week)
	{
		this.tech_id = tech_id;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RANKING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.tech_id);
		request.WriteBool(this.is_last_week);
	}

	private int tech_id;

	private bool is_last_week;
}
