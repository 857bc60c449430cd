/// <summary>
/// Reads a spawn position as three floats in X, Y, Z order with the stream's float reader.
/// </summary>
public class PortalSpawnResponsePacket : ResponsePacket
{
	public float inX;
	public float inY;
	public float inZ;
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inX	= response.ReadJavaFloat();
		inY	= response.ReadJavaFloat();
		inZ	= response.ReadJavaFloat();
		
		return true;
	}
}
