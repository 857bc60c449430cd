/// <summary>
/// Equipment slot; an equip site is the index into the equip item list, an avatar site into the avatar item list.
/// </summary>
public enum EquipSite
{
	Weapon,
	Shield,
	Head,
	Body,
	Leg,
	Accessory,
	Back,
	RING1,
	RING2,
	RING3,
	AVATAR,
	Hair,
	Ear,
	Earring,
	Mask,
	Cloth,
	Necklace,
	WaistBag,
	Buckle,
	Glasses,
}
