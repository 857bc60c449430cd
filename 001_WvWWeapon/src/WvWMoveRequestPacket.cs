/// <summary>
/// Requests a WvW move for one wvw_move_id, the only int in the body.
/// </summary>
public class WvWMoveRequestPacket : RequestPacket
{
	public WvWMoveRequestPacket(int wvw_move_id)
	{
		this.wvw_move_id = wvw_move_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_MOVE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.wvw_move_id);
	}

	private int wvw_move_id;
}
