/// <summary>
/// Accepts a user raid identified by raid_uid, written as the only int.
/// </summary>
public class UserRaidAcceptRequestPacket : RequestPacket
{
	public UserRaidAcceptRequestPacket(int raid_uid)
	{
		this.raid_uid = raid_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_USER_RAID_ACCEPT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.raid_uid);
	}

	private int raid_uid;
}
