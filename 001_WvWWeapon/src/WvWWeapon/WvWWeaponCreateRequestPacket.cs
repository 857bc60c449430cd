/*
 * Requests creation of a WvW weapon from one control object menu id, written as the only int in
 * the body.
 */
namespace WvWWeapon
{
	public class WvWWeaponCreateRequestPacket : RequestPacket
	{
		public WvWWeaponCreateRequestPacket(int WvwControlObjectMenuId)
		{
			this.WvwControlObjectMenuId = WvwControlObjectMenuId;
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_WVW_CREATE_WEAPON;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteInt(this.WvwControlObjectMenuId);
		}

		private int WvwControlObjectMenuId;
	}
}
