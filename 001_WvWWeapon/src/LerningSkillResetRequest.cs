//ラーニングスキルリセットパケット
public class LerningSkillResetRequest : RequestPacket
{
	//申請時
	public	PacketType		packetType{
		get
		{
			return PacketType.PACKET_TYPE_LERNING_SKILL_RESET_KBN;
		}
	}
	
	//リセットを申請する場合
	public	LerningSkillResetRequest()
	{
	}
	
	/// <summary>
	/// The body is empty, so the packet type alone carries this request.
	/// </summary>
	public	void	WriteRequestBody (BinaryOutputStream request)
	{
	}
}
