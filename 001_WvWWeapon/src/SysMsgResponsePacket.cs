/// <summary>
/// Reads a message type byte cast to sbyte, then the message string, read with true passed to
/// ReadStdString.
/// </summary>
public class SysMsgResponsePacket : ResponsePacket
{
	public sbyte inMessageType;
	public string inMessage = string.Empty;
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inMessageType		= (sbyte) response.ReadByte();
		inMessage			= response.ReadStdString (true);
		
		return true;
	}
}
