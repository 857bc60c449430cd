/*
 * Requests learning a skill from the given skill item number, which is the only value written to
 * the body.
 */
using System;

//スキル覚更新申請パケット
public class LerningSkillLernRequest : RequestPacket
{	
	public	PacketType		packetType{
		get
		{
			return PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN;
		}
	}
	
	private Int32 skillitem_no;			// 皆伝アイテム番号

	//スキル覚更新申請
	public	LerningSkillLernRequest(Int32 skillitem_no)
	{
		this.skillitem_no	= skillitem_no;
	}
	
	public	void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteInt(skillitem_no);
	}
}
