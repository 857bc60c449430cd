/// <summary>
/// Learns a guild skill; the body is a leading int 0 followed by the skill number as an int.
/// </summary>
public class LerningGuildSkillRequest : RequestPacket
{
	private int skill_no;

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_LERNING_KBN;

	public LerningGuildSkillRequest(int skill_no)
	{
		this.skill_no = skill_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
		request.WriteInt(skill_no);
	}
}
