/// <summary>
/// Sets a guild's recruitment terms. The body is the guild number (0 when null), the member amount
/// as one byte, and the minimum and maximum levels as shorts. The message string follows with flag
/// true, then the policy as an int (0 when null), then the minimum and maximum fight power as ints.
/// Values go out as given, with no range checks, so a minimum above its maximum is written
/// unchanged.
/// </summary>
public class GuildRecruitSetRequest : RequestPacket
{
	private int? guild_no;
	private byte amount;
	private short lv_min;
	private short lv_max;
	private string message;
	private int? policy;
	private int min_fight_power;
	private int max_fight_power;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_RECRUITMENT_SET_KBN;
		}
	}

	public GuildRecruitSetRequest(int? guild_no, byte amount, short lv_min, short lv_max, string message, int? policy, int min_fight_power, int max_fight_power)
	{
		this.guild_no = guild_no;
		this.amount = amount;
		this.lv_min = lv_min;
		this.lv_max = lv_max;
		this.message = message;
		this.policy = policy;
		this.min_fight_power = min_fight_power;
		this.max_fight_power = max_fight_power;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(guild_no.HasValue ? guild_no.Value : 0);
		request.WriteByte(amount);
		request.WriteShort(lv_min);
		request.WriteShort(lv_max);
		request.WriteStdString(message, true);
		request.WriteInt(policy.HasValue ? policy.Value : 0);
		request.WriteInt(min_fight_power);
		request.WriteInt(max_fight_power);
	}
}
