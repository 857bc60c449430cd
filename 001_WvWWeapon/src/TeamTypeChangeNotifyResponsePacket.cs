/// <summary>
/// Reads a seat number with the word-sized seat reader and then the team type as an int cast to
/// TeamType.
/// </summary>
public class TeamTypeChangeNotifyResponsePacket : ResponsePacket
{
	public SeatNo	seatNo;
	public GameConstants.TeamType		teamType;
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		seatNo		= response.ReadSeatNoWord();
		teamType	= (GameConstants.TeamType) response.ReadInt();
		
		return true;
	}
}
