/// <summary>
/// Requests the reincarnation bonus skill change check; the body is empty.
/// </summary>
public class ReinCarnationChangeCheckBonusSkillRequestPacket : RequestPacket
{
	public ReinCarnationChangeCheckBonusSkillRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL_CHECK;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
