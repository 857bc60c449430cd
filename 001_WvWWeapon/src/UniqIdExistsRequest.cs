/// <summary>
/// Asks whether an account already exists for the sign-in id.
/// </summary>
public class UniqIdExistsRequest : RequestPacket
{
	private string uniqId;

	public UniqIdExistsRequest(string uniqId)
	{
		this.uniqId = uniqId;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_UNIQ_ID_EXISTS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(uniqId ?? string.Empty, false);
	}
}
