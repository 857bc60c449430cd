/*
 * Requests the player details of one PvP room, sending only the 64-bit room uid.
 */
using UnityEngine;

public class PvpRoomPlayerDetailRequest : RequestPacket
{
	long				room_uid		= new	long();

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL;
		}
	}

	public PvpRoomPlayerDetailRequest(long	room_uid)
	{
		this.room_uid	=		room_uid;
	}
	
	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteLongLong(room_uid);
	}
	
}
