/// <summary>
/// Asks to equip a stored set by its number. The body is the set number as an int, then the
/// equip-only and avatar-only flags as bools; the one-argument constructor leaves both flags at
/// their default, false.
/// </summary>
public class EquipSetEquipRequest : RequestPacket
{
	private int setNo;
	private bool isEquipOnly;
	private bool isAvatarOnly;

	public EquipSetEquipRequest(int setNo)
	{
		this.setNo = setNo;
	}

	public EquipSetEquipRequest(int setNo, bool isEquipOnly, bool isAvatarOnly)
	{
		this.setNo = setNo;
		this.isEquipOnly = isEquipOnly;
		this.isAvatarOnly = isAvatarOnly;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIP_SET_EQUIP;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(setNo);
		request.WriteBool(isEquipOnly);
		request.WriteBool(isAvatarOnly);
	}
}
