/*
 * Requests an achievement gain by writing the achievement number and then the garage flag; the
 * body layout is set by this write order alone.
 */
using System;

//アチーブメント入手要求パケット
public class AchieveGainRequest : RequestPacket
{
	private Int32 achieve_no;		// 称号番号
	private Boolean to_garage;		// ガレージに入れるフラグ

	public	PacketType		packetType{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_GAIN;
		}
	}

	public	AchieveGainRequest(Int32 achieve_no,Boolean to_garage)
	{
		this.achieve_no = achieve_no;
		this.to_garage = to_garage;
	}

	public	void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteInt(achieve_no);
		request.WriteBool(to_garage);
	}
}
