/// <summary>
/// Removes a friend; the body holds only the target character number, written as an int.
/// </summary>
public class FrinedDelRequest : RequestPacket
{
	private int target_chara_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_FRIEND_DEL_KBN;
		}
	}

	public FrinedDelRequest(int target_chara_no)
	{
		this.target_chara_no = target_chara_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(target_chara_no);
	}
}
