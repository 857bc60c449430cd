/// <summary>
/// Sets a guild member's permissions: the character number as an int, then two bools, scout
/// permission first and garage permission second, in the order the constructor takes them.
/// </summary>
public class GuildPermissionSetRequest : RequestPacket
{
	private int charactor_no;
	private bool scout_permission;
	private bool garage_permission;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_PERMISSION_SET_KBN;
		}
	}

	public GuildPermissionSetRequest(int charactor_no, bool scout_permission, bool garage_permission)
	{
		this.charactor_no = charactor_no;
		this.scout_permission = scout_permission;
		this.garage_permission = garage_permission;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(charactor_no);
		request.WriteBool(scout_permission);
		request.WriteBool(garage_permission);
	}
}
