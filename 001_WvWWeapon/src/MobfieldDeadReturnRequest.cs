/*
 * Requests a Mobfield dead return, sending only the force_entrance flag passed to the constructor.
 */
using System;

//捨て場探索要求パケット
public class MobfieldDeadReturnRequest : RequestPacket
{
	private Boolean	force_entrance;			//死に戻りを一時的に遮断しているか？

	//申請時
	public PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN;
		}
	}
	
	public MobfieldDeadReturnRequest(Boolean force_entrance)
	{
		this.force_entrance	= force_entrance;
	}
	
	public void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteBool(this.force_entrance);
	}
}
