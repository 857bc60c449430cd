/*
 * Packs a position and a direction into two Unity Vector3 values and writes them as six
 * Java-format floats: position x, y, z first, then direction x, y, z.
 */
using UnityEngine;

public class MoveDetailRequestPacket : RequestPacket
{
	public Vector3 pos;
	public Vector3 rot;

	/// <summary>
	/// Vector3 is a struct, so both fields start at zero and each component can be assigned in
	/// place.
	/// </summary>
	public MoveDetailRequestPacket(float x, float y, float z, float directionX, float directionY, float directionZ)
	{
		pos.x = x;
		pos.y = y;
		pos.z = z;
		rot.x = directionX;
		rot.y = directionY;
		rot.z = directionZ;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MOVE_DETAIL; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteJavaFloat(pos.x);
		request.WriteJavaFloat(pos.y);
		request.WriteJavaFloat(pos.z);
		request.WriteJavaFloat(rot.x);
		request.WriteJavaFloat(rot.y);
		request.WriteJavaFloat(rot.z);
	}
}
