/// <summary>
/// Changes a reincarnation bonus skill on one item. It writes the item uid as a 64-bit long, then
/// the source and replacement bonus skill item numbers as ints, in the same order as the
/// constructor parameters.
/// </summary>
public class ReinCarnationChangeBonusSkillRequestPacket : RequestPacket
{
	public ReinCarnationChangeBonusSkillRequestPacket(long itemUID, int srcBonusSkillItemNo, int changeBonusSkillItemNo)
	{
		this.itemUID = itemUID;
		this.srcBonusSkillItemNo = srcBonusSkillItemNo;
		this.changeBonusSkillItemNo = changeBonusSkillItemNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.itemUID);
		request.WriteInt(this.srcBonusSkillItemNo);
		request.WriteInt(this.changeBonusSkillItemNo);
	}

	private long itemUID;

	private int srcBonusSkillItemNo;

	private int changeBonusSkillItemNo;
}
