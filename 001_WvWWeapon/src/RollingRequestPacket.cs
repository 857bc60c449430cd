/// <summary>
/// Reports a rolling move as a rotation and a position. The body is six floats through
/// WriteJavaFloat: rotation x, y, z, then position x, y, z. The constructor takes the rotation
/// first, matching that order, and the public fields can be changed before writing.
/// </summary>
public class RollingRequestPacket : RequestPacket
{
	public RollingRequestPacket(float rotationX, float rotationY, float rotationZ, float x, float y, float z)
	{
		this.outRotationX = rotationX;
		this.outRotationY = rotationY;
		this.outRotationZ = rotationZ;
		this.outPositionX = x;
		this.outPositionY = y;
		this.outPositionZ = z;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ROLLING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteJavaFloat(this.outRotationX);
		request.WriteJavaFloat(this.outRotationY);
		request.WriteJavaFloat(this.outRotationZ);
		request.WriteJavaFloat(this.outPositionX);
		request.WriteJavaFloat(this.outPositionY);
		request.WriteJavaFloat(this.outPositionZ);
	}

	public float outRotationX;

	public float outRotationY;

	public float outRotationZ;

	public float outPositionX;

	public float outPositionY;

	public float outPositionZ;
}
