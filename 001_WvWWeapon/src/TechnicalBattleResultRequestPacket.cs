/// <summary>
/// Requests the technical battle result; the body is empty.
/// </summary>
public class TechnicalBattleResultRequestPacket : RequestPacket
{
	public TechnicalBattleResultRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RESULT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
