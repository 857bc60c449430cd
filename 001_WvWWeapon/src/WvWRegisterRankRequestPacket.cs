/// <summary>
/// Registers a WvW rank by its rank_id, written as a single int.
/// </summary>
public class WvWRegisterRankRequestPacket : RequestPacket
{
	public WvWRegisterRankRequestPacket(int rank_id)
	{
		this.rank_id = rank_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_REGISTER_RANK_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.rank_id);
	}

	private int rank_id;
}
