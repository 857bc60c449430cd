/// <summary>
/// Applies stat points by writing DEX, STR, INT, MEN and VIT as shorts in that order, which matches
/// the constructor's parameter order. The fields are public and may be changed before writing.
/// </summary>
public class StatusApplyRequestPacket : RequestPacket
{
	public StatusApplyRequestPacket(short in_DEX, short in_STR, short in_INT, short in_MEN, short in_VIT)
	{
		this.outDEX = in_DEX;
		this.outSTR = in_STR;
		this.outINT = in_INT;
		this.outMEN = in_MEN;
		this.outVIT = in_VIT;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_STATUSAPPLY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(this.outDEX);
		request.WriteShort(this.outSTR);
		request.WriteShort(this.outINT);
		request.WriteShort(this.outMEN);
		request.WriteShort(this.outVIT);
	}

	public short outDEX;

	public short outSTR;

	public short outINT;

	public short outMEN;

	public short outVIT;
}
