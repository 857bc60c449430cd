/// <summary>
/// Requests the user raid start uid; the body is empty.
/// </summary>
public class UserRaidStartUIDRequestPacket : RequestPacket
{
	public UserRaidStartUIDRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_USER_RAID_START_UID;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
