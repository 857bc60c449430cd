/// <summary>
/// Leaves the field before logging out; no body.
/// </summary>
public class MobfieldOutRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MOBFIELDOUT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
