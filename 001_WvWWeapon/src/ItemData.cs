/*
 * Loads the item master table from a byte buffer or any InputStream and serves lookups over it.
 * create reads each record's many columns in a fixed order, ending with a one-byte count and that
 * many job ids. find and Find return one row, while FindAll and GetItemListByEquipLv gather many.
 * The static helpers map a rank to a star icon tier and an item to its element. Every lookup is a
 * linear scan over elements and treats a missing table as empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Table of ItemElement rows, one a record, read by seekElementAt; rows are looked up by itemNo.
/// </summary>
public class ItemData
{
	public int element_count;
	public ItemElement[] elements;

	/// <summary>
	/// Stars one rank icon shows; a higher rank moves to the next icon.
	/// </summary>
	public const int LankDispMax = 5;

	/// <summary>
	/// Star sprite of each rank icon tier.
	/// </summary>
	public static readonly string[] LankIconName = { "icon_rank_star1", "icon_rank_star2", "icon_rank_star3", "icon_rank_star4" };

	/// <summary>
	/// Tier of the rank icon for a rank: ranks 1 to 5 are tier 0, 6 to 10 tier 1, and so on.
	/// </summary>
	public static int CalcRankIconIndex(int rank)
	{
		// Example: rank 7 gives (7 - 1) / 5 = 1, the second icon. Rank 25 gives 24 / 5 = 4, which
		// the four sprites hold to 3, so every rank above 20 shares the last icon. A rank of 0 or
		// below gives 0.
		return rank <= 0 ? 0 : System.Math.Min((rank - 1) / LankDispMax, LankIconName.Length - 1);
	}

	public ItemData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		// Dispose runs first, so a reload replaces the old rows, and if the load fails part way
		// the old rows are already gone.
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		// A negative count makes the next allocation throw OverflowException.
		element_count = dis.readInt();
		elements = new ItemElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			// Every read below takes the next field of the record, so the statement order is the
			// file's column order; adding, dropping or reordering a read shifts every field after
			// it.
			dis.seekElementAt(i);
			ItemElement element = elements[i] = new ItemElement();
			element.itemNo = dis.readInt();
			element.jpName = dis.readUtf8Len1();
			element.hurigana = dis.readUtf8Len1();
			element.itemKind = dis.readInt();
			element.itemsubKind = dis.readInt();
			element.iconPath = dis.readUtf8Len1();
			element.recyclePoint = dis.readInt();
			element.slot_cap = dis.readInt();
			element.generalValue1 = dis.readInt();
			element.maxStack = dis.readInt();
			element.isPet = dis.readBool();
			element.itemLv = dis.readInt();
			element.weight = dis.readInt();
			element.itemUniqueNo = dis.readInt();
			element.equipLv = dis.readInt();
			element.isFurniture = dis.readBool();
			element.jpDescription = dis.readUtf8Len1();
			element.gender = dis.readInt();
			element.maxMATK = dis.readInt();
			element.isAvatar = dis.readBool();
			element.upgMaxLv = dis.readInt();
			element.maxATK = dis.readInt();
			element.isPrev = dis.readBool();
			element.minMATK = dis.readInt();
			element.isAccessory = dis.readBool();
			element.minATK = dis.readInt();
			element.rewardItems = dis.readInt();
			element.isEquipItem = dis.readBool();
			// Columns are read with readBool, readByte or readInt to match the type stored in the
			// file; isShortCut, isHairDisp, isTrade and isDeposit are byte columns, not bools.
			element.isShortCut = dis.readByte();
			element.itemElement = dis.readInt();
			element.isHairWigDisp = dis.readBool();
			// dualEquip is stored as an int and becomes a bool here: 0 gives false and any other
			// value gives true.
			element.dualEquip = dis.readInt() != 0;
			element.id = dis.readInt();
			element.isEmotion = dis.readBool();
			element.isAstra = dis.readBool();
			element.isUpgradePossibleEquipType = dis.readBool();
			element.ItemSubKindId = dis.readUtf8Len1();
			element.fixing_owner_flg = dis.readBool();
			element.rare = dis.readInt();
			element.arousal_count = dis.readInt();
			element.additional_status_array = dis.readInt();
			element.paymentValue = dis.readInt();
			element.DEF = dis.readInt();
			element.MDEF = dis.readInt();
			element.cost_item = dis.readInt();
			element.JpNameWithColor = dis.readUtf8Len1();
			element.monster_type = dis.readInt();
			element.isHairDisp = dis.readByte();
			element.itemCount = dis.readInt();
			element.upgPhysicUpVal = dis.readInt();
			element.upgMagicUpVal = dis.readInt();
			element.setData = dis.readInt();
			element.isEquipUniqueInfo = dis.readBool();
			element.sellPrice = dis.readInt();
			element.upgExp = dis.readInt();
			element.cost = dis.readInt();
			element.gameObject = dis.readInt();
			element.skillEle = dis.readInt();
			element.isShield = dis.readBool();
			element.isCompositeArmor = dis.readBool();
			element.isTrade = dis.readByte();
			element.locked = dis.readInt();
			element.Index = dis.readInt();
			element.adjustHP = dis.readInt();
			element.adjustSP = dis.readInt();
			element.cost_amount = dis.readInt();
			element.set_count = dis.readInt();
			element.skill_item_no = dis.readInt();
			element.isVoice = dis.readBool();
			element.cooltime = dis.readInt();
			element.isSlotAttachItem = dis.readBool();
			element.isTradeMaster = dis.readBool();
			element.buyPrice = dis.readInt();
			element.isDeposit = dis.readByte();
			element.slot_item_no = dis.readInt();
			element.reward_exp = dis.readInt();
			element.reward_jexp = dis.readInt();
			element.reward_shop_coin = dis.readInt();
			element.adddef = dis.readInt();
			element.addmagdef = dis.readInt();
			element.skillItem = dis.readInt();
			element.isWeaponCategory = dis.readBool();
			element.title = dis.readUtf8Len1();
			element.set_cost_amount = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.isSendLocationGmMail = dis.readBool();
			element.Label = dis.readUtf8Len1();
			element.DetailTextureName = dis.readUtf8Len1();
			element.CategoryClass = dis.readInt();
			element.isRandomStatusItem = dis.readBool();
			element.isTwoHandWeapon = dis.readBool();
			element.isEquip = dis.readBool();
			element.isRecycle = dis.readBool();
			element.create_item = dis.readInt();
			element.isGpExcahngeItem = dis.readBool();
			element.isSellItem = dis.readBool();
			element.metaData = dis.readInt();
			element.reward_money = dis.readInt();
			element.reward_gacha_ticket = dis.readInt();
			element.materialInfos = dis.readInt();
			element.materialItemElement = dis.readInt();
			element.HIT = dis.readInt();
			element.upgHpUpVal = dis.readInt();
			element.upgSpUpVal = dis.readInt();
			element.adjustSTR = dis.readInt();
			element.adjustVIT = dis.readInt();
			element.adjustINT = dis.readInt();
			element.adjustMEN = dis.readInt();
			element.adjustDEX = dis.readInt();
			element.purchase_price = dis.readInt();
			element.display_no = dis.readInt();
			element.jobNo = dis.readInt();
			element.isArmorCategory = dis.readBool();
			element.petGachaFlg = dis.readBool();
			element.isSendLocationBagGarage = dis.readBool();
			element.isFaceDisp = dis.readBool();
			element.modelGroupID = dis.readInt();
			element.pet_name = dis.readUtf8Len1();
			element.rank = dis.readInt();
			element.pet_no = dis.readInt();
			element.pet_desc = dis.readUtf8Len1();
			element.num = dis.readInt();
			element.index = dis.readInt();
			element.timeStamp = dis.readInt();
			element.isDismissal = dis.readBool();
			element.explain1 = dis.readInt();
			element.kind = dis.readInt();
			element.base_item = dis.readInt();
			element.material_category = dis.readInt();
			element.material_sub_category = dis.readInt();
			element.isUserRaidStart = dis.readBool();
			element.isElementStrengthening2 = dis.readBool();
			element.isElementStrengtheningCategory = dis.readBool();
			element.isChangeReincarnationBonusSkill = dis.readBool();
			element.isNameChangeItem = dis.readBool();
			element.isRestorationCharaItem = dis.readBool();
			element.isGenderChangeItem = dis.readBool();
			element.upgrade_count = dis.readInt();
			element.description = dis.readUtf8Len1();
			element.etcRewardType = dis.readInt();
			element.etcRewardId = dis.readUtf8Len1();
			element.etcRewardCount = dis.readInt();
			element.achive_no = dis.readInt();
			element.isCompositeALL = dis.readBool();
			element.Key = dis.readInt();
			element.released_character_no = dis.readInt();
			element.uneven_reduce = dis.readInt();
			element.isSale = dis.readBool();
			element.isEnhanceStoneItem = dis.readBool();
			element.exp = dis.readInt();
			element.IsRareDrop = dis.readBool();
			element.minHeight = dis.readInt();
			element.item_id = dis.readInt();
			element.needPoint = dis.readInt();
			element.create_furniture_id = dis.readInt();
			element.isTimeLimited = dis.readBool();
			element.isRestricted = dis.readBool();
			element.isRareFrame = dis.readBool();
			element.isEventFrame = dis.readBool();
			element.script = dis.readUtf8Len1();
			// The job list is length-prefixed: one byte gives the count, from 0 to 255, and that
			// many ints follow. A count of 0 gives an empty array rather than null.
			element.equipJobIds = new int[dis.readByte()];
			for (int j = 0; j < element.equipJobIds.Length; j++)
			{
				// These ints are the last fields of the record, and the next pass of the outer
				// loop starts again with seekElementAt.
				element.equipJobIds[j] = dis.readInt();
			}
		}
		// Returns true whenever the loop completes, and element_count then equals elements.Length.
		return true;
	}

	public ItemElement find(int itemNo)
	{
		if (elements == null)
		{
			return null;
		}
		// This is a linear search; when item numbers are duplicated, the first row in table order
		// is returned, and null when none matches.
		return Array.Find(elements, element => element.itemNo == itemNo);
	}

	public ItemElement Find(Predicate<ItemElement> match)
	{
		// A null match throws ArgumentNullException once a table is loaded; with no table the
		// method returns null without using match.
		return elements == null ? null : Array.Find(elements, match);
	}

	/// <summary>
	/// The element an item gives (its itemElement column), or None for no item.
	/// </summary>
	public static ElementType GetElementType(ItemElement element)
	{
		// The cast does not check the value, so an itemElement that names no ElementType member
		// passes through as that number.
		return element == null ? ElementType.None : (ElementType)element.itemElement;
	}

	public List<ItemElement> FindAll(Predicate<ItemElement> match)
	{
		// Each call returns a new list in table order, so callers may change it without touching
		// elements; with no table the list is empty rather than null.
		return elements == null ? new List<ItemElement>() : new List<ItemElement>(Array.FindAll(elements, match));
	}

	/// <summary>
	/// Numbers of the items of kind and subKind (ALL matches any) whose equip level lies between
	/// minLv and maxLv inclusive and, when rank is above 0, whose rank is rank.
	/// </summary>
	public List<int> GetItemListByEquipLv(int minLv, int maxLv, int rank, ItemElementBase.NewItemKind kind, ItemElementBase.NewItemSubKind subKind)
	{
		// Example: minLv 10, maxLv 20, rank 0 and both kinds ALL keep every item with equipLv 10
		// to 20, of any rank. Rank 3 would keep only the rank 3 items among them, and a minLv
		// above maxLv keeps nothing.
		List<int> itemNos = new List<int>();
		// Kind and sub-kind are compared as ints, so the enum values must equal the table's
		// itemKind and itemsubKind codes.
		foreach (ItemElement element in FindAll(element =>
			element.equipLv >= minLv && element.equipLv <= maxLv
			&& (rank <= 0 || element.rank == rank)
			&& (kind == ItemElementBase.NewItemKind.ALL || element.itemKind == (int)kind)
			&& (subKind == ItemElementBase.NewItemSubKind.ALL || element.itemsubKind == (int)subKind)))
		{
			// Only the item numbers are kept, in table order, and a duplicated item number appears
			// once per row.
			itemNos.Add(element.itemNo);
		}
		return itemNos;
	}

	public void Dispose()
	{
		// Both fields are reset together, so element_count stays 0 while elements is null.
		elements = null;
		element_count = 0;
	}
}
