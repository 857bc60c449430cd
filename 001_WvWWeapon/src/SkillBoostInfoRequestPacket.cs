/// <summary>
/// Requests skill boost info; the body is empty.
/// </summary>
public class SkillBoostInfoRequestPacket : RequestPacket
{
	public SkillBoostInfoRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SKILLBOOST_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
