/*
 * Asks to force-start a PvP room, writing only the room uid as a 64-bit value.
 */
using UnityEngine;

public class PvpForceStartRequest : RequestPacket
{
	long room_uid = new long();

	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_FORCE_START;
		}
	}
	
	public PvpForceStartRequest(long room_uid)
	{
		this.room_uid = room_uid;
	}
	
	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteLongLong(room_uid);
	}
	
}
