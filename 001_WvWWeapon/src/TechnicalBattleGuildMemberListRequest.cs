/// <summary>
/// Requests the guild member list for a technical battle. It writes the tech id and guild number as
/// ints, then the is_last_week flag as a bool.
/// </summary>
public class TechnicalBattleGuildMemberListRequest : RequestPacket
{
	public TechnicalBattleGuildMemberListRequest(int techId, int guildNo, bool isLastWeek)
	{
		this.tech_id = techId;
		this.guild_no = guildNo;
		this.is_last_week = isLastWeek;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_GUILD_MEMBER_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.tech_id);
		request.WriteInt(this.guild_no);
		request.WriteBool(this.is_last_week);
	}

	private int tech_id;

	private int guild_no;

	private bool is_last_week;
}
