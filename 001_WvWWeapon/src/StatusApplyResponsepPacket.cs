/// <summary>
/// Keeps the raw result byte; compare it with the Result values, 0x10 for OK and 0x00 for FAILED.
/// </summary>
public class StatusApplyResponsepPacket : ResponsePacket
{
	public enum Result : int
	{
		OK				= 0x10,
		FAILED			= 0x00,
	}
	
	public byte		inResult;
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult				= response.ReadByte();
		
		return true;
	}
}
