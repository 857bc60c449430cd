/*
 * Sends an achievement event: the body is the event value narrowed to a 16-bit short, then param
 * as a 64-bit value.
 */
using UnityEngine;

public class AchieveEventRequest : RequestPacket
{
	private AchieveEvent ev;
	private long param;

	public AchieveEventRequest(AchieveEvent ev, long param)
	{
		this.ev = ev;
		this.param = param;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_EVENT;
		}
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteShort((short)ev);	// main_event
		request.WriteLongLong(param);	// param
	}
}
