/// <summary>
/// Requests the technical battle clear list; only the packet type is sent.
/// </summary>
public class TechnicalBattleClearListRequestPacket : RequestPacket
{
	public TechnicalBattleClearListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_CLEAR_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
