/// <summary>
/// チャンネルから抜ける (ログアウト) 要求。本文はない。
/// </summary>
public class ChannelCloseRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_LOGOUT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
