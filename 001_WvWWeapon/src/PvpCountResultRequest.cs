/*
 * Requests the PvP count result; the body is empty.
 */
using UnityEngine;

public class PvpCountResultRequest : RequestPacket
{
	public PvpCountResultRequest () {}
	
	public PacketType packetType 
	{
		get 
		{
			return PacketType.PACKET_TYPE_PVP_COUNT_RESULT;
		}
	}

	public void WriteRequestBody (BinaryOutputStream request) 
	{}
}
