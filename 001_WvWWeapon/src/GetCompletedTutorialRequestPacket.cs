/// <summary>
/// Requests the completed tutorial time; the request carries only its packet type and an empty
/// body.
/// </summary>
public class GetCompletedTutorialRequestPacket : RequestPacket
{
	public GetCompletedTutorialRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_COMPLETED_TUTORIAL_TIME;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
