using UnityEngine;

/// <summary>
/// Requests of the field built by their CreateForm.
/// </summary>
public static class NetworkDefine
{
	/// <summary>
	/// A portal touched: where the portal stands (the server finds the portal and its destination
	/// from it), then the raid UID and the field before the reception when leaving the quest
	/// dungeon's reception for the lobby, 0 otherwise. Answered as a touch (PortalTouchResposePacket).
	/// </summary>
	public class MsgReqPlayerWorldWarpPacket : RequestPacket
	{
		public Vector3 pos;

		public int user_raid_uid;

		public int before_field_index;

		public static MsgReqPlayerWorldWarpPacket CreateForm(float x, float y, float z, int userRaidUid, int beforeFieldIndex)
		{
			MsgReqPlayerWorldWarpPacket packet = new MsgReqPlayerWorldWarpPacket();
			packet.pos = new Vector3(x, y, z);
			packet.user_raid_uid = userRaidUid;
			packet.before_field_index = beforeFieldIndex;
			return packet;
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_PORTALTOUCH;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteJavaFloat(this.pos.x);
			request.WriteJavaFloat(this.pos.y);
			request.WriteJavaFloat(this.pos.z);
			request.WriteInt(this.user_raid_uid);
			request.WriteInt(this.before_field_index);
		}
	}
}
