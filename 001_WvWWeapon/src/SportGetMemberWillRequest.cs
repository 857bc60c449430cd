/// <summary>
/// Asks which guild members want to enter the sport.
/// </summary>
public class SportGetMemberWillRequest : RequestPacket
{
	private int sportNo;

	public SportGetMemberWillRequest(int sportNo)
	{
		this.sportNo = sportNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_GET_MEMBER_WILL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(sportNo);
	}
}
