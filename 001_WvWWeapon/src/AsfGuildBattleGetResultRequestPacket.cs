/// <summary>
/// Asks for the ASF guild battle ranking; no body.
/// </summary>
public class AsfGuildBattleGetResultRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
