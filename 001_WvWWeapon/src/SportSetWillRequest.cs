/// <summary>
/// Says whether the character wants to enter the sport.
/// </summary>
public class SportSetWillRequest : RequestPacket
{
	private int sportNo;
	private bool willOk;

	public SportSetWillRequest(int sportNo, bool willOk)
	{
		this.sportNo = sportNo;
		this.willOk = willOk;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_SET_WILL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(sportNo);
		request.WriteBool(willOk);
	}
}
