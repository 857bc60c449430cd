namespace WvWWeapon
{
	/// <summary>
	/// Leaves the world-vs-world weapon the character is on; the request has no body.
	/// </summary>
	public class WvWWeaponGetOutRequestPacket : RequestPacket
	{
		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_WVW_GET_OUT_WEAPON;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
		}
	}
}
