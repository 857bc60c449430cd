/// <summary>
/// Requests that equipment be taken off; the body is a single 64-bit value, passed in as
/// takeoffparts and kept in a public field.
/// </summary>
public class EquipTakeOffRequestPacket : RequestPacket
{
	public long outTakeoffParts;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIPTAKEOFF;
		}
	}

	public EquipTakeOffRequestPacket(long takeoffparts)
	{
		outTakeoffParts = takeoffparts;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outTakeoffParts);
	}
}
