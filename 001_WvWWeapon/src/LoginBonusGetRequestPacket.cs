/// <summary>
/// Asks for today's login bonuses; the request has no body.
/// </summary>
public class LoginBonusGetRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LOGIN_BONUS_GET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
