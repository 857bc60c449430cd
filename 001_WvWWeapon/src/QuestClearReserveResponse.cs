/// <summary>
/// Reads only a result code, as an int cast to ServerApiResult.
/// </summary>
public class QuestClearReserveResponse : ResponsePacket
{
	public ServerApiResult		result;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result	= (ServerApiResult) response.ReadInt();
		return true;
	}
}
