/// <summary>
/// Uses a skill boost identified by one skill item number, written as the only int.
/// </summary>
public class SkillBoostUseRequestPacket : RequestPacket
{
	public SkillBoostUseRequestPacket(int _skillItemNo)
	{
		this.m_SkillItemNo = _skillItemNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SKILLBOOST_USE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream _request)
	{
		_request.WriteInt(this.m_SkillItemNo);
	}

	private int m_SkillItemNo;
}
