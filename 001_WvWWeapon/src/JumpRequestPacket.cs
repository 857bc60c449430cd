/// <summary>
/// Sends a jump: the horizontal and vertical input values, then the x, y and z position, five
/// floats each written with WriteJavaFloat in that order.
/// </summary>
public class JumpRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_JUMP;
		}
	}

	public JumpRequestPacket(float inputH, float inputV, float x, float y, float z)
	{
		this.outInputH = inputH;
		this.outInputV = inputV;
		this.x_ = x;
		this.y_ = y;
		this.z_ = z;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteJavaFloat(this.outInputH);
		request.WriteJavaFloat(this.outInputV);
		request.WriteJavaFloat(this.x_);
		request.WriteJavaFloat(this.y_);
		request.WriteJavaFloat(this.z_);
	}

	private float outInputH;

	private float outInputV;

	private float x_;

	private float y_;

	private float z_;
}
