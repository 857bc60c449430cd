/// <summary>
/// Reads one result byte into Result: 0x10 is success, 0x00 failure and 0x01 a separate refusal
/// code.
/// </summary>
public class PocketSetResponsePacket : ResponsePacket
{
	public enum Result : int
	{
		OK			= 0x10,
		NG			= 0x00,
		NG_NON		= 0x01,
	}

	public Result inResult ;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult	= (Result) response.ReadByte();

		return true;
	}
}
