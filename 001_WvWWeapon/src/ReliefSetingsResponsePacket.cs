/// <summary>
/// Reads one int as a ServerApiResult into a private field that is exposed read-only through
/// Result.
/// </summary>
public class ReliefSetingsResponsePacket : ResponsePacket
{
	private ServerApiResult result;
	public ServerApiResult Result {	get { return result; } }
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result		= (ServerApiResult) response.ReadInt();
		
		return true;
	}
}
