/// <summary>
/// Asks which 2015-09 event reward icon a character shows.
/// </summary>
public class Event201509GetRewardIconRequest : RequestPacket
{
	private int character_no;

	public Event201509GetRewardIconRequest(int character_no)
	{
		this.character_no = character_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EVENT201509_GET_REWARD_ICON;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
