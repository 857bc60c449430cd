/// <summary>
/// Requests learning of a reincarnation bonus skill; the body carries no fields.
/// </summary>
public class ReinCarnationLearningBonusSkillRequestPacket : RequestPacket
{
	public ReinCarnationLearningBonusSkillRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
