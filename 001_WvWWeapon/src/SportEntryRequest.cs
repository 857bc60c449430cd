/// <summary>
/// Enters a team in the sport: the sport (0 for the inspection), then a byte count and the
/// players of the main members, and the same for the sub members.
/// </summary>
public class SportEntryRequest : RequestPacket
{
	private int sportNo;
	private int[] mainPlayerNoS;
	private int[] subPlayerNoS;

	public SportEntryRequest(int sportNo, int[] mainPlayerNoS, int[] subPlayerNoS)
	{
		this.sportNo = sportNo;
		this.mainPlayerNoS = mainPlayerNoS;
		this.subPlayerNoS = subPlayerNoS;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SPORT_ENTRY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(sportNo);
		request.WriteByte(mainPlayerNoS.Length);
		for (int i = 0; i < mainPlayerNoS.Length; i++)
		{
			request.WriteInt(mainPlayerNoS[i]);
		}
		request.WriteByte(subPlayerNoS.Length);
		for (int i = 0; i < subPlayerNoS.Length; i++)
		{
			request.WriteInt(subPlayerNoS[i]);
		}
	}
}
