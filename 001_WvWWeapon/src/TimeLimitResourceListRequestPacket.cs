/// <summary>
/// Requests the time-limited resource list for one resource type, sent as a single int.
/// </summary>
public class TimeLimitResourceListRequestPacket : RequestPacket
{
	public TimeLimitResourceListRequestPacket(int resource_type)
	{
		this.m_resource_type = resource_type;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TIMELIMIT_RESOURCE_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.m_resource_type);
	}

	public int m_resource_type;
}
