/// <summary>
/// Asks to enter the field: whether this is the login into the map server, the channel wanted
/// (0 for any), the character and the account room to enter.
/// </summary>
public class MobfieldInRequest : RequestPacket
{
	private bool withDetail;
	private bool isLogin;
	private int channel;
	private int playerNo;
	private int accountRoomNo;

	public MobfieldInRequest(bool withDetail, bool isLogin, int channel, int playerNo, int accountRoomNo)
	{
		this.withDetail = withDetail;
		this.isLogin = isLogin;
		this.channel = channel;
		this.playerNo = playerNo;
		this.accountRoomNo = accountRoomNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MOBFIELD_IN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(withDetail);
		request.WriteBool(isLogin);
		request.WriteInt(channel);
		request.WriteInt(playerNo);
		request.WriteInt(accountRoomNo);
	}
}
