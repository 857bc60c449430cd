/*
 * Parses equipped item unique numbers into two fixed arrays indexed by the EquipParts and
 * AvatarParts enums. The reply adds slots in stages, each stage read only if bytes remain. Slots a
 * short reply leaves out stay 0, and the accessory capacities stay 0 too.
 */
using UnityEngine;

public class EquipListResponsePacket : ResponsePacket
{
	/// <summary>
	/// Each value is an index into inEquipItemList, and MAX is its length, 10.
	/// </summary>
	public enum EquipParts
	{
		RIGHT,
		LEFT,
		HEAD,
		TOP,
		UNDER,
		ACCESSARY1,
		ACCESSARY2,
		JUEL,
		ACCESSARY3,
		ACCESSARY4,
		MAX
	}

	/// <summary>
	/// This order differs from EquipParts, for example RIGHT is 3 here but 0 there. Index each
	/// array with its own enum. MAX is 9.
	/// </summary>
	public enum AvatarParts
	{
		TOP,
		UNDER,
		HEAD,
		RIGHT,
		LEFT,
		ACCESSARY1,
		ACCESSARY2,
		ACCESSARY3,
		ACCESSARY4,
		MAX
	}

	public long[] inEquipItemList = new long[0];

	public long[] avatarItemList = new long[0];

	public int equipAccessoryCapacity;

	public int avatarAccessoryCapacity;

	/// <summary>
	/// Replaces the empty initial arrays, so ReadResponse can write by index without sizing
	/// anything.
	/// </summary>
	public EquipListResponsePacket()
	{
		this.inEquipItemList = new long[(int)EquipListResponsePacket.EquipParts.MAX];
		this.avatarItemList = new long[(int)EquipListResponsePacket.AvatarParts.MAX];
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The first seven equipment slots run from RIGHT through ACCESSARY2.
		this.inEquipItemList[0] = response.ReadLongLong();
		this.inEquipItemList[1] = response.ReadLongLong();
		this.inEquipItemList[2] = response.ReadLongLong();
		this.inEquipItemList[3] = response.ReadLongLong();
		this.inEquipItemList[4] = response.ReadLongLong();
		this.inEquipItemList[5] = response.ReadLongLong();
		this.inEquipItemList[6] = response.ReadLongLong();
		// The stage order is: avatar slots 0 to 3, then JUEL at equipment index 7, then avatar
		// slots 4 to 6. Last come both capacities, equipment slots 8 and 9, and avatar slots 7 and
		// 8.
		if (!response.EndOfStream())
		{
			this.avatarItemList[0] = response.ReadLongLong();
			this.avatarItemList[1] = response.ReadLongLong();
			this.avatarItemList[2] = response.ReadLongLong();
			this.avatarItemList[3] = response.ReadLongLong();
		}
		if (!response.EndOfStream())
		{
			this.inEquipItemList[7] = response.ReadLongLong();
		}
		if (!response.EndOfStream())
		{
			this.avatarItemList[4] = response.ReadLongLong();
			this.avatarItemList[5] = response.ReadLongLong();
			this.avatarItemList[6] = response.ReadLongLong();
		}
		if (!response.EndOfStream())
		{
			this.equipAccessoryCapacity = response.ReadInt();
			this.avatarAccessoryCapacity = response.ReadInt();
			this.inEquipItemList[8] = response.ReadLongLong();
			this.inEquipItemList[9] = response.ReadLongLong();
			this.avatarItemList[7] = response.ReadLongLong();
			this.avatarItemList[8] = response.ReadLongLong();
		}
		return true;
	}
}
