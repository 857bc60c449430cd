/// <summary>
/// Reads one result byte and casts it to Result, where 0x10 means success and 0x00 failure.
/// </summary>
public class MyTowerPartyReadyResponsePacket : ResponsePacket
{
	public enum Result : int
	{
		OK				= 0x10,
		NG				= 0x00,
	}

	public Result inResult;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult		= (Result) response.ReadByte();

		return true;
	}
}
