/// <summary>
/// What every item row has: its number, names, kind and sub-kind, icon and the values the bag,
/// shops and recycling read. The kind says whether it is a weapon, armour, jewel or avatar.
/// </summary>
public class ItemElementBase
{
	/// <summary>
	/// Item kinds, as the item table stores them.
	/// </summary>
	public enum NewItemKind
	{
		NONE = 0,
		USE = 1,
		WEAPON = 2,
		ARMOR = 3,
		COLLECT = 4,
		JEWELRY = 5,
		AVA_WEAPON = 6,
		AVA_ARMOR = 7,
		ONE_PIECE = 8,
		WHETESTONE = 9,
		UPGRADEITEM = 10,
		ManualBook = 11,
		/// <summary>The element grant's ores, which its ore list finds by this number in their sub-kind: the sub-kind Ore's.</summary>
		GranrTrophy = 19,
		STAFF = 13,
		SPEED_ELEMENT = 14,
		ALL_STATUS_UP = 15,
		/// <summary>Parts that customise a weapon recipe (value a guess: the next free one).</summary>
		WEAPON_PART = 16,
		/// <summary>Disguise coats, a category of the pet food menu (value a guess: the next free one).</summary>
		DISGUISECOAT = 17,
		/// <summary>Disguise clothes (a change of looks), a category of the pet food menu (value a guess: the next free one).</summary>
		DISGUISECHANGECLOTHES = 18,
		ALL = 99,
	}

	/// <summary>
	/// Item sub-kinds (weapon types, armour slots, slot items).
	/// </summary>
	public enum NewItemSubKind
	{
		NONE = 0,
		BIG_WEAPON,
		BOTTOM,
		BOW,
		DAGGAR,
		FANTASIA,
		HAMMER,
		HEAD,
		KATANA,
		LANCE,
		LAUNCHER,
		MONK,
		NINJA,
		NORMAL,
		ORB,
		OnePieceHeadgear,
		OnePieceHood,
		OnePieceHoodEx,
		OnePieceMask,
		Ore,
		SCSK_BACK_ACCESSORY,
		SCSK_BAG,
		/// <summary>The shop categories' clothing slots are 1 to 5 (the category bar's names are
		/// indexed by them less one); the members after them keep their own values.</summary>
		SCSK_BOTTOM = 4,
		SCSK_EARRING = 23,
		SCSK_HEADGEAR1 = 1,
		SCSK_HEADGEAR2 = 2,
		SCSK_NECKLACE = 26,
		SCSK_OTHERS,
		SCSK_OTHER_EQUIP = 5,
		SCSK_TOP = 3,
		SCSK_WAIST_ACCESSORY = 30,
		SHIELD,
		SLOT_DETACH,
		SLOT_UNLOCK_ITEM,
		TOP,
		VIOLIN,
		WAND,
		/// <summary>Collect items that lift an equipment's level limit.</summary>
		LVUP_RESTRICTION_OFF,
		/// <summary>Collect items that raise an equipment's arousal (stones) and special arousal items.</summary>
		AROUSAL,
		SPECIAL,
		/// <summary>Every sub-kind of a kind: the street stall's category choice sends its "all" (the
		/// first of each of its sub-category lists) as 0.</summary>
		ALL = 0,
	}

	public int itemNo;
	public string jpName;
	public string hurigana;
	public int itemKind;
	public int itemsubKind;
	public string iconPath;
	public int recyclePoint;
	public int slot_cap;
	public int generalValue1;
	public bool isAvatar;
	public bool dualEquip;
	public byte isShortCut;

	public bool isWeapon
	{
		get { return itemKind == (int)NewItemKind.WEAPON; }
	}

	public bool isArmor
	{
		get { return itemKind == (int)NewItemKind.ARMOR; }
	}

	public bool isJewel
	{
		get { return itemKind == (int)NewItemKind.JEWELRY; }
	}

	public bool isAvatarWeapon
	{
		get { return itemKind == (int)NewItemKind.AVA_WEAPON; }
	}

	public bool isAvatarArmor
	{
		get { return itemKind == (int)NewItemKind.AVA_ARMOR; }
	}

	public bool isUseItem
	{
		get { return itemKind == (int)NewItemKind.USE; }
	}

	public bool isCollectItem
	{
		get { return itemKind == (int)NewItemKind.COLLECT; }
	}
}
