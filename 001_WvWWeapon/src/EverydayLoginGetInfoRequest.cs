/*
 * Requests everyday login info; the packet type alone identifies it, with an empty body.
 */
using UnityEngine;

public class EverydayLoginGetInfoRequest : RequestPacket {

	public EverydayLoginGetInfoRequest()
	{
	}
	
	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO;
		}
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
	}
	
}
