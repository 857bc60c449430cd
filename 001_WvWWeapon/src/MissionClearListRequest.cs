/*
 * Requests the mission clear list; the request has no body beyond its packet type.
 */
using UnityEngine;

public class MissionClearListRequest : RequestPacket
{
	public MissionClearListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MISSION_CLEAR_LIST;
		}
	}

	public void WriteRequestBody (BinaryOutputStream request)
	{}
}
