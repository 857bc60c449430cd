/// <summary>
/// Reads the reply to a tower-party enter request as one byte cast to Result, where 0x10 is success
/// and zero is failure.
/// </summary>
public class MyTowerPartyEnterResponsePacket : ResponsePacket
{
	public enum Result : int
	{
		OK        = 0x10,
		NG        = 0x00,
		NG_OVER   = 0x01,
		NG_LEVEL  = 0x02,
		NG_PASSWORD = 0x03,
		NG_CLOSED = 0x04,
	}

	public Result inResult;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult		= (Result) response.ReadByte();
	
		return true;
	}
}
