/*
 * Requests Mobfield terrain info; a null field_no is sent as 0, so null and 0 reach the receiver
 * alike.
 */
using System;

//捨て場地形情報要求パケット
public class MobfieldInfoRequest : RequestPacket
{
	private Int32?	field_no;			//捨て場地形番号

	//申請時
	public PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_MOBFIELD_INFO;
		}
	}
	
	public MobfieldInfoRequest(Int32? field_no)
	{
		this.field_no	= field_no;
	}
	
	public void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteInt(this.field_no ?? 0);
	}
}
