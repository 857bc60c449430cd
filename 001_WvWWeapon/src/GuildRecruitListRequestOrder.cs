/// <summary>
/// Requests an ordered guild recruitment list from a start index. The body is that index as an int,
/// then the level-check flag and the fight-power-check flag as bools, in that order.
/// </summary>
public class GuildRecruitListRequestOrder : RequestPacket
{
	private int start_index;
	private bool need_level_check;
	private bool need_fight_power_check;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_LIST_ORDER;
		}
	}

	public GuildRecruitListRequestOrder(int start, bool level_check, bool fight_power_check)
	{
		start_index = start;
		need_level_check = level_check;
		need_fight_power_check = fight_power_check;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(start_index);
		request.WriteBool(need_level_check);
		request.WriteBool(need_fight_power_check);
	}
}
