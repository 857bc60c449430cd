/*
 * Runs the item bag screen and keeps the bag data that other code reads from it. Awake stores this
 * component in the static instance, builds the bag panel and window, and hides the main UI. When
 * the window closes, a teardown coroutine shows the main UI again, removes the panel, waits until
 * the avatar-change flag clears, and then destroys its own object. Between those two points it
 * holds the bag's weight and slot counts for fit checks, and the buff lists fetched by its
 * coroutines. Static helpers map item kinds to equip sites and build effect and status text by
 * handing the work to ItemDescription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBagUIManager : MonoBehaviour
{
	/// <summary>
	/// Static, so Create and the teardown coroutine act on the same panel whichever instance runs
	/// them.
	/// </summary>
	private static GameObject m_itemBagPanel;

	/// <summary>
	/// The teardown coroutine waits frame by frame while this is true, and only then destroys the
	/// object.
	/// </summary>
	private bool avatarChangingFlag;

	/// <summary>
	/// Stays null until BuffUpdate finishes. GetElementUpgradeType reads it with no null check, so
	/// BuffUpdate must have completed before that call.
	/// </summary>
	private BuffExInfo[] m_EquipBuffInfos;

	private EnableItemSpecialBuffResponsePacket enableItemSpecialBuffRes;

	/// <summary>
	/// Set only after the exchange in UpdateItemSpecialBuff completes. Callers can compare it with
	/// the current time to see how old the stored remaining times are.
	/// </summary>
	private DateTime itemSpecialBuffInitTime;

	/// <summary>
	/// Current bag weight, used slot count and slot limit, set by SerBagInfo and compared in
	/// CheckItemOver.
	/// </summary>
	private int m_Wight;

	private int m_Frame;

	private int m_FrameMaxCount;

	public EquipStatus m_equipStatus;

	public static ItemBagUIManager m_inst;

	public BuffExInfo[] EquipBuffInfos
	{
		get
		{
			return m_EquipBuffInfos;
		}
	}

	public EnableItemSpecialBuffResponsePacket EnableItemSpecialBuffRes
	{
		get
		{
			return enableItemSpecialBuffRes;
		}
	}

	public DateTime ItemSpecialBuffInitTime
	{
		get
		{
			return itemSpecialBuffInitTime;
		}
	}

	/// <summary>
	/// Stores the values as given, with no checks; CheckItemOver trusts them as they are.
	/// </summary>
	public void SerBagInfo(int weight, int frame, int frame_max)
	{
		m_Wight = weight;
		m_Frame = frame;
		m_FrameMaxCount = frame_max;
	}

	public IEnumerator BuffUpdate()
	{
		// The callback replaces the whole array, so buffs from an earlier fetch are not kept.
		yield return CommonApi.GetEquipBuffListStart(delegate(BuffExInfo[] arg1)
		{
			m_EquipBuffInfos = arg1;
		});
	}

	public IEnumerator UpdateItemSpecialBuff()
	{
		yield return NetManager.inst.ExchangePacket<EnableItemSpecialBuffResponsePacket>(delegate(EnableItemSpecialBuffResponsePacket res)
		{
			enableItemSpecialBuffRes = res;
		}, new EnableItemSpecialBuffRequestPacket());
		// Runs after the yield, so the time stamp marks when the response arrived, not when the
		// request was sent.
		itemSpecialBuffInitTime = DateTime.Now;
	}

	/// <summary>
	/// Returns 0 in two cases: no response has been fetched yet, or no entry has this uid.
	/// Otherwise it returns RemainingTime of the first matching entry.
	/// </summary>
	public long GetItemSpecialBuffRemainingTime(long itemUid)
	{
		if (EnableItemSpecialBuffRes == null)
		{
			return 0L;
		}
		int num = EnableItemSpecialBuffRes.InfoList.FindIndex((EnableItemSpecialBuffResponsePacket.Info info) => info.ItemUid == itemUid);
		if (num < 0)
		{
			return 0L;
		}
		EnableItemSpecialBuffResponsePacket.Info info2 = EnableItemSpecialBuffRes.InfoList[num];
		return info2.RemainingTime;
	}

	/// <summary>
	/// Reports through the callback and never returns a value. The first buff that targets u_id and
	/// whose element passes CheckAttUpgrade wins, with duration time_abs_end minus time_abs_use;
	/// for example end 5000 and use 2000 give 3000f. Buffs for the same item whose element fails
	/// the check are skipped. If none match, the callback gets (false, None, 0f).
	/// </summary>
	public void GetElementUpgradeType(long u_id, Action<bool, ElementType, float> dst)
	{
		BuffExInfo[] equipBuffInfos = m_EquipBuffInfos;
		for (int num = 0; num < equipBuffInfos.Length; num++)
		{
			BuffExInfo buffExInfo = equipBuffInfos[num];
			if (!buffExInfo.target_item_uid.HasValue || buffExInfo.target_item_uid.Value != u_id)
			{
				continue;
			}
			ElementType elemntTypeByBuffID = CommonUtil.GetElemntTypeByBuffID(buffExInfo.id);
			if (ItemDescription.CheckAttUpgrade(elemntTypeByBuffID))
			{
				dst(true, elemntTypeByBuffID, (float)(buffExInfo.time_abs_end - buffExInfo.time_abs_use));
				return;
			}
		}
		dst(false, ElementType.None, 0f);
	}

	/// <summary>
	/// Weight is checked against the player's live maxWeight and slots against the stored limit.
	/// Example: weight 90, max 100, adding 15 gives 105 &gt; 100, so false. Slots 48 of 50, adding
	/// 2 gives 50 &lt;= 50, so true.
	/// </summary>
	public bool CheckItemOver(int weight, int num)
	{
		int maxWeight = PlayerController.inst.playerStatus.maxWeight;
		if (m_Wight + weight > maxWeight)
		{
			return false;
		}
		return m_Frame + num <= m_FrameMaxCount;
	}

	private void Awake()
	{
		// Set first so that code run during Create can already reach the instance.
		m_inst = this;
		Create();
		UIManager.MainUIVisible = false;
	}

	public void Create()
	{
		m_itemBagPanel = CommonApiBase.CreateUi("task/menu/menuarea/item/itembagwindow", "itembagwindow");
		// The callback ignores the window result, so every way of closing the window leads to a
		// full teardown.
		ItemBagWindow.Create(delegate(GameConstants.WindowResult res)
		{
			AllDelete();
		});
	}

	/// <summary>
	/// Returns the Coroutine so a caller can yield on it until the object is really destroyed.
	/// </summary>
	public Coroutine AllDelete()
	{
		return StartCoroutine(allDelete());
	}

	private IEnumerator allDelete()
	{
		// The main UI comes back at once, even if destruction is then held up by an avatar change.
		UIManager.MainUIVisible = true;
		if (m_itemBagPanel != null)
		{
			UnityEngine.Object.DestroyImmediate(m_itemBagPanel);
		}
		while (avatarChangingFlag)
		{
			yield return null;
		}
		// Destroying its own game object also ends this coroutine.
		UnityEngine.Object.DestroyImmediate(gameObject);
	}

	/// <summary>
	/// Kinds 2 and 6 are always Weapon, whatever the subKind. For other kinds the subKind decides,
	/// and unknown subKinds fall back to Accessory. For example, (3, 42) gives Back and (3, 9)
	/// gives Accessory.
	/// </summary>
	public static EquipSite EquipPartsCheck(int in_kind, int in_subKind)
	{
		EquipSite equipSite;
		if (in_kind == 2 || in_kind == 6)
		{
			equipSite = EquipSite.Weapon;
		}
		else
		{
			switch (in_subKind)
			{
			case 1:
				equipSite = EquipSite.Head;
				break;
			case 2:
				equipSite = EquipSite.Body;
				break;
			case 3:
				equipSite = EquipSite.Leg;
				break;
			case 4:
				equipSite = EquipSite.Accessory;
				break;
			case 42:
				equipSite = EquipSite.Back;
				break;
			case 52:
				equipSite = EquipSite.Shield;
				break;
			default:
				equipSite = EquipSite.Accessory;
				break;
			}
		}
		return equipSite;
	}

	/// <summary>
	/// Uses the server packet that matches the kind: 2 for weapon, 3 for clothing. Any other kind,
	/// or a missing packet, gives an empty string.
	/// </summary>
	public static string ItemEffectGet(ItemInfo in_info)
	{
		string text = string.Empty;
		if (in_info.m_itemKind == 2)
		{
			if (in_info.weoinResPacket != null)
			{
				text += CommonUtil.GetWeaponParamText(in_info.weoinResPacket, null);
			}
		}
		else if (in_info.m_itemKind == 3)
		{
			if (in_info.clothResPacket != null)
			{
				text += CommonUtil.GetClothParamText(in_info.clothResPacket, null);
			}
		}
		return text;
	}

	/// <summary>
	/// Builds the same text from the table element alone, passing null in place of a packet.
	/// </summary>
	public static string ItemEffectGet(ItemElement ele)
	{
		string text = string.Empty;
		if (((ItemElementBase)ele).itemKind == 3)
		{
			text += CommonUtil.GetClothParamText(null, ele);
		}
		else if (((ItemElementBase)ele).itemKind == 2)
		{
			text += CommonUtil.GetWeaponParamText(null, ele);
		}
		return text;
	}

	/// <summary>
	/// detail is used only if it casts to the packet type that matches the kind. A null or
	/// mismatched detail falls back to the element's table stats, and kinds other than 2 and 3 give
	/// an empty string.
	/// </summary>
	public static string ItemEffectGet<T>(ItemElement ele, T detail)
	{
		string text = string.Empty;
		if (((ItemElementBase)ele).itemKind == 2)
		{
			ItemInfoWeaponResponsePacket itemInfoWeaponResponsePacket = detail as ItemInfoWeaponResponsePacket;
			if (itemInfoWeaponResponsePacket != null)
			{
				text += GetWeaponEffectString(itemInfoWeaponResponsePacket.inMinATK, itemInfoWeaponResponsePacket.inMaxATK, itemInfoWeaponResponsePacket.inMinMATK, itemInfoWeaponResponsePacket.inMaxMATK);
			}
			else
			{
				text += GetWeaponEffectString(ele.minATK, ele.maxATK, ele.minMATK, ele.maxMATK);
			}
		}
		else if (((ItemElementBase)ele).itemKind == 3)
		{
			ItemInfoClothingResponsePacket itemInfoClothingResponsePacket = detail as ItemInfoClothingResponsePacket;
			if (itemInfoClothingResponsePacket != null)
			{
				text += GetArmorEffectString(itemInfoClothingResponsePacket.inDEF, itemInfoClothingResponsePacket.inMDEF);
			}
			else
			{
				text += GetArmorEffectString(ele.DEF, ele.MDEF);
			}
		}
		return text;
	}

	/// <summary>
	/// Each line is added only when both of its bounds are positive. For example, (10, 20, 0, 5)
	/// gives just the ATK line. The MATK line has no trailing newline.
	/// </summary>
	private static string GetWeaponEffectString(int _minATK, int _maxATK, int _minMATK, int _maxMATK)
	{
		string text = string.Empty;
		if (_minATK > 0 && _maxATK > 0)
		{
			text = text + StringTable.GetStringTable(StringTable.TableData.ITEM_00195) + "ATK" + _minATK + "~" + _maxATK + "\n";
		}
		if (_minMATK > 0 && _maxMATK > 0)
		{
			text = text + StringTable.GetStringTable(StringTable.TableData.ITEM_00196) + "MATK" + _minMATK + "~" + _maxMATK;
		}
		return text;
	}

	private static string GetArmorEffectString(int _DEF, int _MDEF)
	{
		string text = string.Empty;
		if (_DEF > 0)
		{
			// The separator follows DEF even when no MDEF part comes after it.
			text = text + StringTable.GetStringTable(StringTable.TableData.ITEM_00197) + "DEF" + _DEF + "、";
		}
		if (_MDEF > 0)
		{
			text = text + StringTable.GetStringTable(StringTable.TableData.ITEM_00198) + "MDEF" + _MDEF;
		}
		return text;
	}

	/// <summary>
	/// The status text of an item as the table gives it, with no unique values and no worn item to
	/// compare with.
	/// </summary>
	public static string ItemStatusText(ItemElement in_Element)
	{
		return ItemStatusText(in_Element, null, null, null, null);
	}

	public static string ItemStatusText(ItemElement in_Element, ItemInfo in_info, EquipStatus? in_equipStatus, EquipElementData[] in_equipElementData, GetItemStatusResponse itemStatus, byte arousalCount = 0)
	{
		ItemDescription.ItemDescInfo _desc_info = new ItemDescription.ItemDescInfo();
		return ItemStatusTextImpl(in_Element, in_info, in_equipStatus, in_equipElementData, ref _desc_info, itemStatus, arousalCount);
	}

	public static string ItemStatusText(ItemElement in_Element, ItemInfo in_info, EquipStatus? in_equipStatus, EquipElementData[] in_equipElementData, ref ItemDescription.ItemDescInfo _desc_info, GetItemStatusResponse itemStatus)
	{
		return ItemStatusTextImpl(in_Element, in_info, in_equipStatus, in_equipElementData, ref _desc_info, itemStatus, 0);
	}

	/// <summary>
	/// Finds the worn item on the same equip site to compare with, builds the weapon or armor
	/// comparison, fills a bag record, and asks ItemDescription for the text. An element-name
	/// suffix is then added for weapons and armor whose element is set and is not one of the three
	/// excluded values.
	/// </summary>
	private static string ItemStatusTextImpl(ItemElement in_Element, ItemInfo in_info, EquipStatus? in_equipStatus, EquipElementData[] in_equipElementData, ref ItemDescription.ItemDescInfo _desc_info, GetItemStatusResponse itemStatus, byte arousalCount)
	{
		string text = string.Empty;
		// -1 means nothing is worn on this site, so both compare arguments below become null.
		int equipIndex = -1;
		if (in_equipElementData != null && in_equipElementData.Length > 0)
		{
			for (int i = 0; i < in_equipElementData.Length; i++)
			{
				ItemElement equipElement = in_equipElementData[i].equipElement;
				// Entries with a null itemInfo are skipped because the packet is later read
				// through it. If several entries match, the last one wins.
				if (in_equipElementData[i].itemInfo != null && equipElement != null && EquipPartsCheck(((ItemElementBase)equipElement).itemKind, ((ItemElementBase)equipElement).itemsubKind) == EquipPartsCheck(((ItemElementBase)in_Element).itemKind, ((ItemElementBase)in_Element).itemsubKind))
				{
					equipIndex = i;
				}
			}
		}
		ItemDescription.EQItemDesc? eq_desc = null;
		int type = 1;
		int itemKind = ((ItemElementBase)in_Element).itemKind;
		if (itemKind == 2)
		{
			// uneven_reduce is used only when the matching packet exists; otherwise it is 1.
			type = ((in_info == null || in_info.weoinResPacket == null) ? 1 : in_info.m_uneven_reduce);
			ItemInfoWeaponResponsePacket weoinResPacket = (in_info != null) ? in_info.weoinResPacket : null;
			ItemElement compareElement = (equipIndex >= 0) ? in_equipElementData[equipIndex].equipElement : null;
			ItemInfoWeaponResponsePacket compareWeoinResPacket = (equipIndex >= 0) ? in_equipElementData[equipIndex].itemInfo.weoinResPacket : null;
			ItemDescription.SetWeaponDescImpl(delegate(ItemDescription.EQItemDesc arg1)
			{
				eq_desc = arg1;
			}, weoinResPacket, in_Element, type, compareElement, compareWeoinResPacket, arousalCount);
		}
		else if (itemKind == 3)
		{
			type = ((in_info == null || in_info.clothResPacket == null) ? 1 : in_info.m_uneven_reduce);
			ItemInfoClothingResponsePacket clothResPacket = (in_info != null) ? in_info.clothResPacket : null;
			ItemElement compareElement2 = (equipIndex >= 0) ? in_equipElementData[equipIndex].equipElement : null;
			ItemInfoClothingResponsePacket compareClothResPacket = (equipIndex >= 0) ? in_equipElementData[equipIndex].itemInfo.clothResPacket : null;
			ItemDescription.SetArmorDescImpl(delegate(ItemDescription.EQItemDesc arg1)
			{
				eq_desc = arg1;
			}, clothResPacket, in_Element, type, compareElement2, compareClothResPacket, arousalCount);
		}
		// With no in_info, the record takes the item number from the table element and zeros or
		// false for the rest.
		InventoryListResponsePacket.Bag _desc_bag = new InventoryListResponsePacket.Bag();
		_desc_bag.itemUniqueNo = (in_info != null) ? in_info.m_itemUniqueID : 0L;
		_desc_bag.itemNo = (in_info != null) ? in_info.m_itemNo : ((ItemElementBase)in_Element).itemNo;
		_desc_bag.itemCount = (in_info != null) ? in_info.m_itemNum : 0;
		_desc_bag.locked = in_info != null && in_info.m_isLock;
		_desc_bag.released_character_no = (in_info != null) ? in_info.m_released_character_no : 0;
		_desc_bag.uneven_reduce = type;
		ItemDescription.ItemDescInfo info = new ItemDescription.ItemDescInfo();
		info.Init();
		ItemDescription.ItemStatusText(in_Element, PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.featureNo, eq_desc, _desc_bag, ref info, itemStatus);
		text += info.desc;
		// Copies the result out so that callers of the ref overload can read it. The overload
		// without ref throws it away.
		_desc_info = info;
		if (in_info != null && (in_info.m_itemKind == 2 || in_info.m_itemKind == 3) && in_info.m_elementType != ElementType.None && in_info.m_elementType != ElementType.ELEMENT_10 && in_info.m_elementType != ElementType.ELEMENT_20 && in_info.m_elementType != ElementType.ELEMENT_30)
		{
			text = text + StringTable.GetStringTable(StringTable.TableData.ITEM_00233) + CommonUtil.GetElementTypeName(in_info.m_elementType, true);
		}
		return text;
	}

	public static IEnumerator SetDescription(InventoryListResponsePacket.Bag bag, Action<ItemDescription.ItemDescInfo> dst, ItemDescription.EQItemDesc? eq_desc, bool isAuctionItem, bool isEquipWindow)
	{
		ItemDescription.ItemDescInfo info = default(ItemDescription.ItemDescInfo);
		info.Init();
		// Runs on GameSystem.inst's coroutine runner. The callback copies into a local, and dst
		// gets that copy once, after the inner coroutine ends.
		yield return GameSystem.inst.StartCoroutine(ItemDescription.SetDescriptionImpl(delegate(ItemDescription.ItemDescInfo _dst_info)
		{
			info.copy(ref _dst_info);
		}, bag, eq_desc, isAuctionItem, isEquipWindow));
		dst(info);
	}

	public static void SetWeaponDesc(Action<ItemDescription.EQItemDesc> dst, ItemInfoWeaponResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoWeaponResponsePacket compare_wep_packet, byte arousalCount)
	{
		// Only passes the call through to ItemDescription, wrapping dst in a new delegate.
		ItemDescription.SetWeaponDescImpl(delegate(ItemDescription.EQItemDesc arg1)
		{
			dst(arg1);
		}, selectItem, item_ele, type, compare, compare_wep_packet, arousalCount);
	}

	public static void SetArmorDesc(Action<ItemDescription.EQItemDesc> dst, ItemInfoClothingResponsePacket selectItem, ItemElement item_ele, int type, ItemElement compare, ItemInfoClothingResponsePacket compare_cloth_packet, byte arousalCount)
	{
		ItemDescription.SetArmorDescImpl(delegate(ItemDescription.EQItemDesc arg1)
		{
			dst(arg1);
		}, selectItem, item_ele, type, compare, compare_cloth_packet, arousalCount);
	}

	/// <summary>
	/// Marked Serializable so that Unity can serialize the public m_equipStatus field.
	/// </summary>
	[Serializable]
	public struct EquipStatus
	{
		public short minATK;

		public short maxATK;

		public short minMATK;

		public short maxMATK;

		public short DEF;

		public short MDEF;

		public short HIT;

		public short HP;

		public short SP;

		public short STR;

		public short INT;

		public short VIT;

		public short MEN;

		public short DEX;
	}

	public enum ItemCategory
	{
		All,
		USE,
		WEAPON,
		ARMOR,
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		Collect,
		SLOT_SPACE,
		SLOT_ATTACHED,
		SLOT_LOCKED,
		Non
	}
}
