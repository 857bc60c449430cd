/// <summary>
/// Holds a destination map number from its constructor and writes it as the request body's only
/// int.
/// </summary>
public class SportReadyRequest : RequestPacket
{
	private int ToMapNo;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_READY;
		}
	}

	public SportReadyRequest(int ToMapNo)
	{
		this.ToMapNo = ToMapNo;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(ToMapNo);
	}
}
