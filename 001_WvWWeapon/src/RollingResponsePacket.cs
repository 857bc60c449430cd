/// <summary>
/// Reads a seat number, three rotation floats and three position floats; if bytes remain, it then
/// passes the seat number through ReadSeatNoHi to combine it with a trailing value.
/// </summary>
public class RollingResponsePacket : ResponsePacket
{
	public SeatNo	inSeatNumber;
	public float	inRotationX;
	public float	inRotationY;
	public float	inRotationZ;
	public float	inX;
	public float	inY;
	public float	inZ;
	
	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inSeatNumber					= response.ReadSeatNoLo();
		inRotationX						= response.ReadJavaFloat();
		inRotationY						= response.ReadJavaFloat();
		inRotationZ						= response.ReadJavaFloat();
		inX								= response.ReadJavaFloat();
		inY								= response.ReadJavaFloat();
		inZ								= response.ReadJavaFloat();
		// Without trailing bytes, the seat number keeps only what ReadSeatNoLo gave.
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		
		return true;
	}
}
