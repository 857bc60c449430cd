/// <summary>
/// Stores the raw result byte from the stream with no mapping to an enum.
/// </summary>
public class PortalTouchResposePacket : ResponsePacket
{
	public byte inResult;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult		= response.ReadByte();
	
		return true;
	}
}
