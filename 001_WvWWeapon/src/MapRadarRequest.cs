/*
 * Requests map radar data for two radius values; the body writes radius_max before radius_min,
 * matching the constructor's argument order.
 */
using UnityEngine;

//マップレーダー要求パケット
public class MapRadarRequest : RequestPacket
{
	public float radius_max;
	public float radius_min;

	public	PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_RADAR_SHORT;
		}
	}

	public	MapRadarRequest(float radius_max,float radius_min)
	{
		this.radius_max = radius_max;
		this.radius_min = radius_min;
	}

	public	void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteJavaFloat(this.radius_max);
		request.WriteJavaFloat(this.radius_min);
	}
}
