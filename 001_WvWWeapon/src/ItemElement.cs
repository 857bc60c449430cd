using System.Collections.Generic;

/// <summary>
/// One row of ItemData.
/// </summary>
public class ItemElement : ItemElementBase
{
	public int maxStack;
	public bool isPet;
	public int itemLv;
	public int weight;
	public int itemUniqueNo;
	public int equipLv;
	public bool isFurniture;
	public string jpDescription;
	public int gender;
	public int maxMATK;
	public int upgMaxLv;
	public int maxATK;
	public bool isPrev;
	public int minMATK;
	public bool isAccessory;
	public int minATK;
	public int rewardItems;
	public bool isEquipItem;
	public bool isShortCut;
	public int itemElement;
	public bool isHairWigDisp;
	public int id;
	public bool isEmotion;
	public bool isAstra;
	public bool isUpgradePossibleEquipType;
	public string ItemSubKindId;
	public bool fixing_owner_flg;
	public int rare;
	public int arousal_count;
	public int additional_status_array;
	public int paymentValue;
	public int DEF;
	public int MDEF;
	public int cost_item;
	public string JpNameWithColor;
	public int monster_type;
	public bool isHairDisp;
	public int itemCount;
	public int upgPhysicUpVal;
	public int upgMagicUpVal;
	public int setData;
	public bool isEquipUniqueInfo;
	public int sellPrice;
	public int upgExp;
	public int cost;
	public int gameObject;
	public int skillEle;
	public bool isShield;
	public bool isCompositeArmor;
	public bool isTrade;
	public int locked;
	public int Index;
	public int adjustHP;
	public int adjustSP;
	public int cost_amount;
	public int set_count;
	public int skill_item_no;
	public bool isVoice;
	public int cooltime;
	public bool isSlotAttachItem;
	public bool isTradeMaster;
	public int buyPrice;
	public bool isDeposit;
	public int slot_item_no;
	public int reward_exp;
	public int reward_jexp;
	public int reward_shop_coin;
	public int adddef;
	public int addmagdef;
	public int skillItem;
	public bool isWeaponCategory;
	public string title;
	public int set_cost_amount;
	public string name;
	public bool isSendLocationGmMail;
	public string Label;
	public string DetailTextureName;
	public int CategoryClass;
	public bool isRandomStatusItem;
	public bool isTwoHandWeapon;
	public bool isEquip;
	public bool isRecycle;
	public int create_item;
	public bool isGpExcahngeItem;
	public bool isSellItem;
	public int metaData;
	public int reward_money;
	public int reward_gacha_ticket;
	public int materialInfos;
	public int materialItemElement;
	public int HIT;
	public int upgHpUpVal;
	public int upgSpUpVal;
	public int adjustSTR;
	public int adjustVIT;
	public int adjustINT;
	public int adjustMEN;
	public int adjustDEX;
	public int purchase_price;
	public int display_no;
	public int jobNo;
	public bool isArmorCategory;
	public bool petGachaFlg;
	public bool isSendLocationBagGarage;
	public bool isFaceDisp;
	public int modelGroupID;
	public string pet_name;
	public int rank;
	public int pet_no;
	public string pet_desc;
	public int num;
	public int index;
	public int timeStamp;
	public bool isDismissal;
	public int explain1;
	public int kind;
	public int base_item;
	public int material_category;
	public int material_sub_category;
	public bool isUserRaidStart;
	public bool isElementStrengthening2;
	public bool isElementStrengtheningCategory;
	public bool isChangeReincarnationBonusSkill;
	public bool isNameChangeItem;
	public bool isRestorationCharaItem;
	public bool isGenderChangeItem;
	public int upgrade_count;
	public string description;
	public int etcRewardType;
	public string etcRewardId;
	public int etcRewardCount;
	public int achive_no;
	public bool isCompositeALL;
	public int Key;
	public int released_character_no;
	public int uneven_reduce;
	public bool isSale;
	public bool isEnhanceStoneItem;
	public int exp;
	public bool IsRareDrop;
	public int minHeight;
	public int item_id;
	public int needPoint;
	public int create_furniture_id;
	/// <summary>Usable for a limited time after it is got (ITEM_LIMIT_SECONDS).</summary>
	public bool isTimeLimited;
	public bool isRestricted;
	/// <summary>Shown in the rare or the event icon frame.</summary>
	public bool isRareFrame;
	public bool isEventFrame;
	/// <summary>The jobs that can equip the item.</summary>
	public int[] equipJobIds = new int[0];

	public List<int> GetEquipJobID()
	{
		return new List<int>(equipJobIds);
	}

	/// <summary>
	/// The item's fixed-element row, or null when its element is not fixed.
	/// </summary>
	public ItemElementFixEquipElement GetElementFixEquipElement()
	{
		ItemElementFixEquipData data = GlobalResources.GLOBAL_RESOURCES.itemElementFixEquipData;
		return data != null ? data.find(itemNo) : null;
	}

	public bool IsElementFixEquip()
	{
		return GetElementFixEquipElement() != null;
	}

	/// <summary>
	/// Icon of the item's fixed element, or an empty string when its element is not fixed.
	/// </summary>
	public string GetFixElementIconPath()
	{
		ItemElementFixEquipElement fix = GetElementFixEquipElement();
		return fix != null ? fix.GetElementIconPath() : string.Empty;
	}
}
