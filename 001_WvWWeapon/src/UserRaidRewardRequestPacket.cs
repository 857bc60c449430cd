/// <summary>
/// Requests the reward for one user raid; the body is just its raid_uid as an int.
/// </summary>
public class UserRaidRewardRequestPacket : RequestPacket
{
	public UserRaidRewardRequestPacket(int raid_uid)
	{
		this.raid_uid = raid_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_USER_RAID_REWARD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.raid_uid);
	}

	private int raid_uid;
}
