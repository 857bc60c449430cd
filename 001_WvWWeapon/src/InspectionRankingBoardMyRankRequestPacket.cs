/// <summary>
/// Requests a character's rank on the inspection ranking board; the body is just the character
/// number as an int.
/// </summary>
public class InspectionRankingBoardMyRankRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_MY_RANK;
		}
	}

	public InspectionRankingBoardMyRankRequestPacket(int _characterNo)
	{
		this.characterNo = _characterNo;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.characterNo);
	}

	private int characterNo;
}
