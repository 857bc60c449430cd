/*
 * Requests a main tower transport, where an item uid of -1 stands for no item.
 */
using System;

//メインタワー転送要求パケット
public class MainTowerTransportRequest : RequestPacket
{
	private Int32 transport_id;		//転送ID
	private Int64 item_uid;			// ダークネストランスポートUID
	public	PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_MAINTOWER_TRANSPORT;
		}
	}
	
	public MainTowerTransportRequest(Int32 transport_id)
	{
		this.transport_id		= transport_id;
		this.item_uid			= -1;
	}

	public MainTowerTransportRequest(Int32 transport_id,Int64 item_uid)
	{
		this.transport_id		= transport_id;
		this.item_uid			= item_uid;
	}

	public void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteInt(transport_id);
		// The uid is written only when it differs from -1, so the one-argument constructor sends
		// just the transport id, and so does passing -1 explicitly.
		if(item_uid != -1)
		{
			request.WriteLongLong(item_uid);
		}
	}
}
