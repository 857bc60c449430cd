/// <summary>
/// An equipment slot. The first ten follow EquipListResponsePacket.EquipParts, so a value
/// indexes inEquipItemList; the avatar slots come after them.
/// </summary>
public enum EquipSite
{
	Weapon = 0,
	Shield = 1,
	Head = 2,
	Body = 3,
	Leg = 4,
	Accessory = 5,
	RING1 = 6,
	RING2 = 8,
	RING3 = 9,
	AVATAR = 10,
	Hair = 11,
	Ear = 12,
	Earring = 13,
	Mask = 14,
	Glasses = 15,
	Cloth = 16,
	Necklace = 17,
	WaistBag = 18,
	Buckle = 19,
	Back = 20,
}
