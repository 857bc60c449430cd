/*
 * Reserves a PvP room by uid; the 64-bit room uid is the whole body.
 */
using UnityEngine;

public class PvpReserveRequest : RequestPacket
{
	long room_uid  = new long();

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_RESERVE_ROOM;
		}
	}
	
	public PvpReserveRequest(long room_uid)
	{
		this.room_uid = room_uid;
	}
	
	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteLongLong(room_uid);
	}

}
