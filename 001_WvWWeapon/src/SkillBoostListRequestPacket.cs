/// <summary>
/// Requests the skill boost list; nothing is written to the stream.
/// </summary>
public class SkillBoostListRequestPacket : RequestPacket
{
	public SkillBoostListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SKILLBOOST_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream _request)
	{
	}
}
