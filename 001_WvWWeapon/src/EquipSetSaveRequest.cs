/// <summary>
/// Saves an equipment set by copying item UIDs out of two arrays into named slots, then writing
/// them as 64-bit values after the set number. The equipment array is read by position: 0 and 1 are
/// the weapons, 2 caps, 3 tops, 4 bottoms, 5 and 6 the first two accessories, and 8 and 9 the last
/// two; index 7 and anything past 9 are ignored. The avatar array maps 0 through 8 straight onto
/// tops, bottoms, caps, weapon 1, weapon 2 and accessories 1 to 4. A null array, or an index beyond
/// its length, leaves that slot 0. For example, an equipment array of length 4 fills the weapons
/// from 0 and 1, caps from 2 and tops from 3, and sends 0 for bottoms and for every accessory. The
/// body order is tops, bottoms, caps, weapons, accessories, first for equipment and then for
/// avatar.
/// </summary>
public class EquipSetSaveRequest : RequestPacket
{
	private int setNo;
	private long topsUID;
	private long bottomsUID;
	private long capsUID;
	private long weapon1UID;
	private long weapon2UID;
	private long accessory1UID;
	private long accessory2UID;
	private long accessory3UID;
	private long accessory4UID;
	private long avatarTopsUID;
	private long avatarBottomsUID;
	private long avatarCapsUID;
	private long avatarWeapon1UID;
	private long avatarWeapon2UID;
	private long avatarAccessory1UID;
	private long avatarAccessory2UID;
	private long avatarAccessory3UID;
	private long avatarAccessory4UID;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIP_SET_SAVE;
		}
	}

	public EquipSetSaveRequest(int setNo, long[] equipItemList, long[] avatarItemList)
	{
		this.setNo = setNo;

		if (equipItemList != null)
		{
			topsUID = ((equipItemList.Length > 3) ? equipItemList[3] : 0L);
			bottomsUID = ((equipItemList.Length > 4) ? equipItemList[4] : 0L);
			capsUID = ((equipItemList.Length > 2) ? equipItemList[2] : 0L);
			weapon1UID = ((equipItemList.Length > 0) ? equipItemList[0] : 0L);
			weapon2UID = ((equipItemList.Length > 1) ? equipItemList[1] : 0L);
			accessory1UID = ((equipItemList.Length > 5) ? equipItemList[5] : 0L);
			accessory2UID = ((equipItemList.Length > 6) ? equipItemList[6] : 0L);
			accessory3UID = ((equipItemList.Length > 8) ? equipItemList[8] : 0L);
			accessory4UID = ((equipItemList.Length > 9) ? equipItemList[9] : 0L);
		}

		if (avatarItemList != null)
		{
			avatarTopsUID = ((avatarItemList.Length > 0) ? avatarItemList[0] : 0L);
			avatarBottomsUID = ((avatarItemList.Length > 1) ? avatarItemList[1] : 0L);
			avatarCapsUID = ((avatarItemList.Length > 2) ? avatarItemList[2] : 0L);
			avatarWeapon1UID = ((avatarItemList.Length > 3) ? avatarItemList[3] : 0L);
			avatarWeapon2UID = ((avatarItemList.Length > 4) ? avatarItemList[4] : 0L);
			avatarAccessory1UID = ((avatarItemList.Length > 5) ? avatarItemList[5] : 0L);
			avatarAccessory2UID = ((avatarItemList.Length > 6) ? avatarItemList[6] : 0L);
			avatarAccessory3UID = ((avatarItemList.Length > 7) ? avatarItemList[7] : 0L);
			avatarAccessory4UID = ((avatarItemList.Length > 8) ? avatarItemList[8] : 0L);
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(setNo);
		request.WriteLongLong(topsUID);
		request.WriteLongLong(bottomsUID);
		request.WriteLongLong(capsUID);
		request.WriteLongLong(weapon1UID);
		request.WriteLongLong(weapon2UID);
		request.WriteLongLong(accessory1UID);
		request.WriteLongLong(accessory2UID);
		request.WriteLongLong(accessory3UID);
		request.WriteLongLong(accessory4UID);
		request.WriteLongLong(avatarTopsUID);
		request.WriteLongLong(avatarBottomsUID);
		request.WriteLongLong(avatarCapsUID);
		request.WriteLongLong(avatarWeapon1UID);
		request.WriteLongLong(avatarWeapon2UID);
		request.WriteLongLong(avatarAccessory1UID);
		request.WriteLongLong(avatarAccessory2UID);
		request.WriteLongLong(avatarAccessory3UID);
		request.WriteLongLong(avatarAccessory4UID);
	}
}
