/// <summary>
/// Requests info for one user raid by sending its raid_uid as an int.
/// </summary>
public class UserRaidInfoRequestPacket : RequestPacket
{
	public UserRaidInfoRequestPacket(int raid_uid)
	{
		this.raid_uid = raid_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_USER_RAID_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.raid_uid);
	}

	private int raid_uid;
}
