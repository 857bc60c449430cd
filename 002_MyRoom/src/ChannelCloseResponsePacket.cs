public class ChannelCloseResponsePacket : ResponsePacket
{

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// This reply has no body.
		return true;
	}
}
