/// <summary>
/// Sets the inspection display flag; the body is the single display value written as a bool.
/// </summary>
public class InspectionDisplayRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INSPECTION_DISPLAY;
		}
	}

	public InspectionDisplayRequestPacket(bool _display)
	{
		this.display = _display;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(this.display);
	}

	private bool display;
}
