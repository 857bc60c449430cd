/// <summary>
/// Consumes nothing from the stream and always reports success.
/// </summary>
public class PingResponsePacket : ResponsePacket
{
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		return true;
	}
}
