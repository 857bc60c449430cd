// 称号ステータスリスト取得要求パケット
public class AchieveStatusListRequest : RequestPacket
{
	// 送信時
	public	PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST;
		}
	}
	
	public	AchieveStatusListRequest()
	{}

	/// <summary>
	/// The body is empty; the packet type alone identifies this request.
	/// </summary>
	public void WriteRequestBody (BinaryOutputStream request)
	{}
}
