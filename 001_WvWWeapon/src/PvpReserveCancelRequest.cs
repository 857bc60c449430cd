/*
 * Cancels a PvP room reservation, writing only the room uid as a 64-bit value.
 */
using UnityEngine;

public class PvpReserveCancelRequest : RequestPacket
{
	long		room_uid				= new					long();

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_CANCEL_ROOM;
		}
	}

	public PvpReserveCancelRequest(long room_uid)
	{
		this.room_uid = room_uid;
	}
	
	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteLongLong(room_uid);
	}
	
}
