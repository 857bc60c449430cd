/// <summary>
/// Asks for the ASF guild battle score of the character's alliance; no body.
/// </summary>
public class AsfGuildBattleGetScoreRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
