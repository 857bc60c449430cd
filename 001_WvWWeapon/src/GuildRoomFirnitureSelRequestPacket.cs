/// <summary>
/// Sends a furniture selection request whose only body field is the item number, written as a long.
/// </summary>
public class GuildRoomFirnitureSelRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FURNITURE_SEL;
		}
	}

	public GuildRoomFirnitureSelRequestPacket(long item_no)
	{
		this.item_no = item_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(this.item_no);
	}

	private long item_no;
}
