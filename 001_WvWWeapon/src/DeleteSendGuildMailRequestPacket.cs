/// <summary>
/// Builds a request of type PACKET_TYPE_DELETE_SEND_GUILD_MAIL. Its body is the number of entries
/// written as a short, then each number written as an int in array order.
/// </summary>
public class DeleteSendGuildMailRequestPacket : RequestPacket
{
	private int[] sendNos;

	public DeleteSendGuildMailRequestPacket(params int[] sendNos)
	{
		this.sendNos = sendNos;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DELETE_SEND_GUILD_MAIL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(sendNos.Length);
		for (int i = 0; i < sendNos.Length; i++)
		{
			request.WriteInt(sendNos[i]);
		}
	}
}
