/// <summary>
/// Creates a guild: the body writes the name as a string with flag false, followed by the money
/// cost as an int.
/// </summary>
public class GuildCreateRequest : RequestPacket
{
	private string name;
	private int cost_money;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_MAKE_KBN;
		}
	}

	public GuildCreateRequest(string name, int cost_money)
	{
		this.name = name;
		this.cost_money = cost_money;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(name, false);
		request.WriteInt(cost_money);
	}
}
