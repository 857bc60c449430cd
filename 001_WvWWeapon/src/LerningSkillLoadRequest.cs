/*
 * Requests a learning skill load. The body is two flags, request_all then request_gage, in the
 * constructor's order, so the two booleans must not be swapped.
 */
using System;

//ラーニングスキルロードパケット
public class LerningSkillLoadRequest : RequestPacket
{
	//申請時
	public	PacketType		packetType{
		get
		{
			return PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN;
		}
	}
	
	//ロードを申請できる形式
	private Boolean	request_all;		//キャラクターの全スキルを取得するか
	private Boolean	request_gage;		//売値を取得するか

	//ロード開始
	public	LerningSkillLoadRequest(Boolean request_all, Boolean request_gage)
	{
		this.request_all	= request_all;
		this.request_gage	= request_gage;
	}
	
	public	void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteBool(this.request_all);
		request.WriteBool(this.request_gage);
	}
}
