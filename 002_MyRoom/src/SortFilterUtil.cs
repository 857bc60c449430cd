/*
 * Sorts and filters item lists for several inventory screens, and stores each screen's filter
 * flags and sort mode in Unity PlayerPrefs under a per-screen key prefix.
 * LoadItemSortFilterSettings and SaveItemSortFilterSettings read and write those values.
 * ExecFilterSort applies a loaded settings object: it first removes excluded items, then sorts
 * with ExecItemSort. The three ExecSortItem overloads sort bag lists, upgrade containers and
 * buyback arrays, each driven by its own enum. Several of their comparers reuse SortExec_CATEGORY
 * as the primary key or as a tie-breaker. CrystalCase_CostBag and ElementCase_CostBag map to the
 * same prefix, so those two screens share one set of saved settings.
 */
using System.Collections.Generic;
using static StringTable;

public sealed class SortFilterUtil
{
	public enum SortKind
	{
		OLDER,
		CATEGORY,
		ALPHABET_ASC
	}

	public enum UpgradeSortKind
	{
		OLDER,
		CATEGORY,
		RANK_ASC,
		RANK_DESC,
		LEVEL_ASC,
		LEVEL_DESC,
		SETTING
	}

	public enum BuybackSortKind
	{
		OLDER,
		CATEGORY,
		LIMIT_TIME
	}

	public enum ItemSortFilterUI
	{
		None,
		ShopBox,
		Bag,
		GarageDrawer,
		CrystalCase_Crystallize,
		CrystalCase_CostBag,
		ElementCase_Element,
		ElementCase_CostBag,
		BuybackShop
	}

	/// <summary>
	/// Wraps an item for ExecItemSort. index is the item's original position, used for the None
	/// order and as a tie-breaker. The Older sort expects metaData to hold an
	/// InventoryListResponsePacket.Bag.
	/// </summary>
	public class SortItemInfo
	{
		public int index;

		public ItemElement element;

		public object metaData;

		public SortItemInfo()
		{
			index = 0;
			element = null;
			metaData = null;
		}

		public SortItemInfo(int index, ItemElement element, object metaData)
		{
			this.index = index;
			this.element = element;
			this.metaData = metaData;
		}
	}

	/// <summary>
	/// A missing const entry means false. Otherwise the first value is parsed as an int and counts
	/// as enabled only when above zero. int.Parse throws if that value is not numeric.
	/// </summary>
	public static bool IsEnableUseNewFilterSort(string constString)
	{
		int result = 0;
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(constString);
		if (constElement != null)
		{
			result = int.Parse(constElement.value[0]);
		}
		return result > 0;
	}

	/// <summary>
	/// None, and any value without a case, yields string.Empty. Load and Save treat an empty prefix
	/// as "nothing to persist".
	/// </summary>
	private static string GetItemSortFilterUIString(ItemSortFilterUI ui)
	{
		string result = string.Empty;
		switch (ui)
		{
		case ItemSortFilterUI.ShopBox:
			result = "ShopBoxSortFilter";
			break;
		case ItemSortFilterUI.Bag:
			result = "BagSortFilter";
			break;
		case ItemSortFilterUI.GarageDrawer:
			result = "GarageDrawerSortFilter";
			break;
		case ItemSortFilterUI.CrystalCase_Crystallize:
			result = "CrystalCaseSortFilter";
			break;
		case ItemSortFilterUI.CrystalCase_CostBag:
			result = "BagSortFilterSimple";
			break;
		case ItemSortFilterUI.ElementCase_Element:
			result = "ElementCaseSortFilter";
			break;
		case ItemSortFilterUI.ElementCase_CostBag:
			result = "BagSortFilterSimple";
			break;
		case ItemSortFilterUI.BuybackShop:
			result = "BuybackSortFilter";
			break;
		}
		return result;
	}

	/// <summary>
	/// A UI with no prefix gets a fresh SortFilterSettings with its constructor defaults.
	/// </summary>
	public static ItemSortFilterWindow.SortFilterSettings LoadItemSortFilterSettings(ItemSortFilterUI ui)
	{
		string itemSortFilterUIString = GetItemSortFilterUIString(ui);
		ItemSortFilterWindow.SortFilterSettings sortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		if (itemSortFilterUIString != string.Empty)
		{
			// An absent key defaults to 1, so a screen with no saved data starts with every filter
			// flag on. Any stored value of 1 or more reads as true.
			sortFilterSettings.UseFilterFlg = ((UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "UseFilterFlg", 1) >= 1) ? true : false);
			sortFilterSettings.CollectFilterFlg = ((UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "CollectFilterFlg", 1) >= 1) ? true : false);
			sortFilterSettings.WeaponFilterFlg = ((UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "WeaponFilterFlg", 1) >= 1) ? true : false);
			sortFilterSettings.ClothFilterFlg = ((UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "ClothFilterFlg", 1) >= 1) ? true : false);
			sortFilterSettings.AvaWeaponFilterFlg = ((UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "AvaWeaponFilterFlg", 1) >= 1) ? true : false);
			sortFilterSettings.AvaClothFilterFlg = ((UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "AvaClothFilterFlg", 1) >= 1) ? true : false);
			int num = UnityEngine.PlayerPrefs.GetInt(itemSortFilterUIString + "SortMode", 0);
			// A stored integer that is no longer a defined SortKind falls back to SortKind.None
			// instead of producing an undefined enum value.
			sortFilterSettings.SortMode = (System.Enum.IsDefined(typeof(ItemSortFilterWindow.SortFilterSettings.SortKind), num) ? ((ItemSortFilterWindow.SortFilterSettings.SortKind)num) : ItemSortFilterWindow.SortFilterSettings.SortKind.None);
		}
		return sortFilterSettings;
	}

	/// <summary>
	/// Writes the same keys that LoadItemSortFilterSettings reads. Flags are stored as 1 or 0 and
	/// SortMode as its integer value. The None UI writes nothing.
	/// </summary>
	public static void SaveItemSortFilterSettings(ItemSortFilterWindow.SortFilterSettings settings, ItemSortFilterUI ui)
	{
		string itemSortFilterUIString = GetItemSortFilterUIString(ui);
		if (itemSortFilterUIString != string.Empty)
		{
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "UseFilterFlg", settings.UseFilterFlg ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "CollectFilterFlg", settings.CollectFilterFlg ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "WeaponFilterFlg", settings.WeaponFilterFlg ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "ClothFilterFlg", settings.ClothFilterFlg ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "AvaWeaponFilterFlg", settings.AvaWeaponFilterFlg ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "AvaClothFilterFlg", settings.AvaClothFilterFlg ? 1 : 0);
			UnityEngine.PlayerPrefs.SetInt(itemSortFilterUIString + "SortMode", (int)settings.SortMode);
		}
	}

	public static void ExecFilterSort(ref List<SortItemInfo> sortWorkList, ItemSortFilterWindow.SortFilterSettings settings)
	{
		// Filtering runs before sorting and removes entries from the caller's list in place.
		// Whatever survives is then ordered by the saved SortMode.
		sortWorkList.RemoveAll((SortItemInfo info) => !settings.isEnableItemKindFilter(info.element));
		ExecItemSort(ref sortWorkList, settings.SortMode);
	}

	public static void ExecItemSort(ref List<SortItemInfo> list, ItemSortFilterWindow.SortFilterSettings.SortKind sortKind)
	{
		// A SortKind without a case below leaves the list in its current order.
		switch (sortKind)
		{
		case ItemSortFilterWindow.SortFilterSettings.SortKind.None:
			list.Sort(delegate(SortItemInfo obj1, SortItemInfo obj2)
			{
				// Restores the order in which entries were added, by their original index.
				return obj1.index - obj2.index;
			});
			break;
		// Sorts by hurigana, or by jpName when hurigana is empty. The ordinal comparison orders by
		// character code, not by culture rules. Equal names fall back to index, so they keep their
		// original relative order.
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Alphabet_Asc:
			list.Sort(delegate(SortItemInfo obj1, SortItemInfo obj2)
			{
				int num = 0;
				string name1 = (!(obj1.element.hurigana == string.Empty)) ? obj1.element.hurigana : obj1.element.jpName;
				string name2 = (!(obj2.element.hurigana == string.Empty)) ? obj2.element.hurigana : obj2.element.jpName;
				num = string.Compare(name1, name2, System.StringComparison.Ordinal);
				if (num == 0)
				{
					num = obj1.index - obj2.index;
				}
				return num;
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Alphabet_Desc:
			list.Sort(delegate(SortItemInfo obj1, SortItemInfo obj2)
			{
				int num = 0;
				string name1 = (!(obj1.element.hurigana == string.Empty)) ? obj1.element.hurigana : obj1.element.jpName;
				string name2 = (!(obj2.element.hurigana == string.Empty)) ? obj2.element.hurigana : obj2.element.jpName;
				// Only the name comparison is reversed by swapping arguments. The index tie-break
				// stays ascending.
				num = string.Compare(name2, name1, System.StringComparison.Ordinal);
				if (num == 0)
				{
					num = obj1.index - obj2.index;
				}
				return num;
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Category:
			list.Sort(delegate(SortItemInfo obj1, SortItemInfo obj2)
			{
				if (obj1.element.itemKind != obj2.element.itemKind)
				{
					// itemKind 4 always sorts after every other kind, and the remaining kinds go
					// ascending. For example, kinds 4, 2, 1 end up as 1, 2, 4. Items of the same
					// kind are ordered by the element's itemNo.
					return (obj1.element.itemKind == 4) ? 1 : ((obj2.element.itemKind == 4) ? (-1) : (obj1.element.itemKind - obj2.element.itemKind));
				}
				return obj1.element.itemNo - obj2.element.itemNo;
			});
			break;
		case ItemSortFilterWindow.SortFilterSettings.SortKind.Older:
			list.Sort(delegate(SortItemInfo obj1, SortItemInfo obj2)
			{
				InventoryListResponsePacket.Bag? bag2 = obj1.metaData as InventoryListResponsePacket.Bag?;
				InventoryListResponsePacket.Bag? bag = obj2.metaData as InventoryListResponsePacket.Bag?;
				// Orders by the Bag index stored in metaData. If either entry's metaData is not a
				// Bag, the comparer returns 1.
				return (bag2.HasValue && bag.HasValue) ? (bag2.Value.index - bag.Value.index) : 1;
			});
			break;
		// Ascending by the integer value of ElementType.
		case ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc:
			list.Sort(delegate(SortItemInfo obj1, SortItemInfo obj2)
			{
				ItemElementFixEquipElement elementFixEquipElement = obj1.element.GetElementFixEquipElement();
				ItemElementFixEquipElement elementFixEquipElement2 = obj2.element.GetElementFixEquipElement();
				ElementType elementType;
				if (elementFixEquipElement == null)
				{
					elementType = ElementType.None;
				}
				else
				{
					elementType = elementFixEquipElement.GetElementType();
				}
				ElementType elementType2;
				if (elementFixEquipElement2 == null)
				{
					elementType2 = ElementType.None;
				}
				else
				{
					elementType2 = elementFixEquipElement2.GetElementType();
				}
				// Items without a fixed element count as ElementType.None. No secondary key is
				// used, so items with the same element keep no fixed relative order.
				return elementType - elementType2;
			});
			break;
		}
	}

	/// <summary>
	/// Only ALPHABET_ASC, CATEGORY and OLDER sort. Any other value returns with the list unchanged.
	/// </summary>
	public static void ExecSortItem(ref System.Collections.Generic.List<InventoryListResponsePacket.Bag> itemList, SortFilterUtil.SortKind sortType)
	{
		if (sortType == SortFilterUtil.SortKind.ALPHABET_ASC)
		{
			// The lambdas receive copies of each Bag. Those copies are passed by ref only so the
			// comparers can share one signature.
			itemList.Sort((InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2) => SortExec_ALPHABET_ASC(ref obj1, ref obj2));
			return;
		}
		if (sortType == SortFilterUtil.SortKind.CATEGORY)
		{
			itemList.Sort((InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2) => SortExec_CATEGORY(ref obj1, ref obj2));
		}
		else
		{
			if (sortType != SortFilterUtil.SortKind.OLDER)
			{
				return;
			}
			itemList.Sort((InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2) => SortExec_OLDER(ref obj1, ref obj2));
		}
	}

	/// <summary>
	/// Chooses the ALL label only when FilterAllON is set. Any partial filter shows the other
	/// label.
	/// </summary>
	public static string GetCategoryLabelText(ItemSortFilterWindow.SortFilterSettings sortFilterSettings)
	{
		return (!sortFilterSettings.FilterAllON) ? GetStringTable(TableData.ItemCategory_PartOfNo) : GetStringTable(TableData.ItemCategory_ALL);
	}

	/// <summary>
	/// Entries with a null itemElement sort first. Names are chosen the same way as in
	/// ExecItemSort, but there is no tie-break, so equal names have no fixed relative order.
	/// </summary>
	private static int SortExec_ALPHABET_ASC(ref InventoryListResponsePacket.Bag obj1, ref InventoryListResponsePacket.Bag obj2)
	{
		if (obj1.itemElement == null)
		{
			return (obj2.itemElement == null) ? 0 : (-1);
		}
		if (obj2.itemElement == null)
		{
			return 1;
		}
		string text = (!(obj1.itemElement.hurigana == string.Empty)) ? obj1.itemElement.hurigana : obj1.itemElement.jpName;
		string b = (!(obj2.itemElement.hurigana == string.Empty)) ? obj2.itemElement.hurigana : obj2.itemElement.jpName;
		return string.Compare(text, b, System.StringComparison.Ordinal);
	}

	private static int SortExec_CATEGORY(ref InventoryListResponsePacket.Bag obj1, ref InventoryListResponsePacket.Bag obj2)
	{
		ItemElementBase item = obj1.itemElement;
		ItemElementBase item2 = obj2.itemElement;
		// A null itemElement sorts first. When both are null they compare as equal.
		if (item == null)
		{
			return (item2 == null) ? 0 : (-1);
		}
		if (item2 == null)
		{
			return 1;
		}
		// When kinds differ, a collect item goes after the other item, which is decided before
		// comparing kind numbers.
		if (item.itemKind != item2.itemKind)
		{
			if (item.isCollectItem)
			{
				return 1;
			}
			if (item2.isCollectItem)
			{
				return -1;
			}
			return item.itemKind - item2.itemKind;
		}
		// Sub-kind is compared only for weapon, armor or avatar items. Other items of the same
		// kind go straight to itemNo. For example, two weapons with subkinds 3 and 1 order as 1,
		// 3.
		if (item.itemsubKind != item2.itemsubKind && (item.isWeapon || item.isArmor || item.isAvatar))
		{
			return item.itemsubKind - item2.itemsubKind;
		}
		// The tie-break uses the Bag's own itemNo, not the element's.
		return obj1.itemNo - obj2.itemNo;
	}

	private static int SortExec_OLDER(ref InventoryListResponsePacket.Bag obj1, ref InventoryListResponsePacket.Bag obj2)
	{
		return obj1.index - obj2.index;
	}

	/// <summary>
	/// SETTING has no case and leaves the list unchanged. OLDER and CATEGORY look only at each
	/// container's itemInfo Bag.
	/// </summary>
	public static void ExecSortItem(ref System.Collections.Generic.List<UpgradeItemContainer> itemList, SortFilterUtil.UpgradeSortKind kind)
	{
		switch (kind)
		{
		case SortFilterUtil.UpgradeSortKind.OLDER:
			itemList.Sort((UpgradeItemContainer obj1, UpgradeItemContainer obj2) => SortExec_OLDER(ref obj1.itemInfo, ref obj2.itemInfo));
			break;
		case SortFilterUtil.UpgradeSortKind.CATEGORY:
			itemList.Sort((UpgradeItemContainer obj1, UpgradeItemContainer obj2) => SortExec_CATEGORY(ref obj1.itemInfo, ref obj2.itemInfo));
			break;
		case SortFilterUtil.UpgradeSortKind.RANK_ASC:
			itemList.Sort((UpgradeItemContainer obj1, UpgradeItemContainer obj2) => SortExec_Rank_ASC(ref obj1, ref obj2));
			break;
		case SortFilterUtil.UpgradeSortKind.RANK_DESC:
			itemList.Sort((UpgradeItemContainer obj1, UpgradeItemContainer obj2) => SortExec_Rank_DESC(ref obj1, ref obj2));
			break;
		case SortFilterUtil.UpgradeSortKind.LEVEL_ASC:
			itemList.Sort((UpgradeItemContainer obj1, UpgradeItemContainer obj2) => SortExec_LEVEL_ASC(ref obj1, ref obj2));
			break;
		case SortFilterUtil.UpgradeSortKind.LEVEL_DESC:
			itemList.Sort((UpgradeItemContainer obj1, UpgradeItemContainer obj2) => SortExec_LEVEL_DESC(ref obj1, ref obj2));
			break;
		}
	}

	/// <summary>
	/// Shared tie-break for the rank and level sorts. It compares by category first, then by
	/// ascending UpgradeCnt, then by the UniqueNo difference cast to int.
	/// </summary>
	private static int SortExec_Upgrade_Common(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		int num = SortExec_CATEGORY(ref obj1.itemInfo, ref obj2.itemInfo);
		if (num == 0)
		{
			return (obj1.UpgradeCnt != obj2.UpgradeCnt) ? (obj1.UpgradeCnt - obj2.UpgradeCnt) : ((int)(obj1.UniqueNo - obj2.UniqueNo));
		}
		return num;
	}

	private static int SortExec_Rank_ASC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// Primary key is itemElement.itemLv, ascending. Equal levels fall through to the shared
		// category, UpgradeCnt and UniqueNo order.
		return (obj1.itemElement.itemLv == obj2.itemElement.itemLv) ? SortExec_Upgrade_Common(ref obj1, ref obj2) : (obj1.itemElement.itemLv - obj2.itemElement.itemLv);
	}

	private static int SortExec_Rank_DESC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// Only the itemLv comparison is reversed. For example, itemLv 5 sorts before 3, but ties
		// still use the ascending shared order.
		return (obj1.itemElement.itemLv == obj2.itemElement.itemLv) ? SortExec_Upgrade_Common(ref obj1, ref obj2) : (obj2.itemElement.itemLv - obj1.itemElement.itemLv);
	}

	private static int SortExec_LEVEL_ASC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// Primary key is UpgradeCnt. On ties, the shared comparer's UpgradeCnt step is already
		// equal, so category and then UniqueNo decide.
		return (obj1.UpgradeCnt == obj2.UpgradeCnt) ? SortExec_Upgrade_Common(ref obj1, ref obj2) : (obj1.UpgradeCnt - obj2.UpgradeCnt);
	}

	private static int SortExec_LEVEL_DESC(ref UpgradeItemContainer obj1, ref UpgradeItemContainer obj2)
	{
		// Descending only on UpgradeCnt. Equal counts use the ascending shared order.
		return (obj1.UpgradeCnt == obj2.UpgradeCnt) ? SortExec_Upgrade_Common(ref obj1, ref obj2) : (obj2.UpgradeCnt - obj1.UpgradeCnt);
	}

	/// <summary>
	/// Sorts the array in place using the comparer method for the chosen kind. A kind without a
	/// case leaves it unchanged.
	/// </summary>
	public static void ExecSortItem(ref InventoryListResponsePacket.Bag[] itemList, SortFilterUtil.BuybackSortKind kind)
	{
		switch (kind)
		{
		case SortFilterUtil.BuybackSortKind.OLDER:
			System.Array.Sort(itemList, BaseSort);
			break;
		case SortFilterUtil.BuybackSortKind.CATEGORY:
			System.Array.Sort(itemList, CategorySort);
			break;
		case SortFilterUtil.BuybackSortKind.LIMIT_TIME:
			System.Array.Sort(itemList, TimeLimitSort);
			break;
		}
	}

	/// <summary>
	/// Orders by the sell history's historyIndex, ascending.
	/// </summary>
	private static int BaseSort(InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b)
	{
		return a.sellHistoryData.historyIndex - b.sellHistoryData.historyIndex;
	}

	/// <summary>
	/// Looks up a missing itemElement by itemNo so that SortExec_CATEGORY has an element to
	/// compare. Bag is a value type, so the lookup fills only these parameter copies; entries in
	/// the array are not updated.
	/// </summary>
	private static int CategorySort(InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b)
	{
		if (a.itemElement == null)
		{
			a.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(a.itemNo);
		}
		if (b.itemElement == null)
		{
			b.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(b.itemNo);
		}
		return SortExec_CATEGORY(ref a, ref b);
	}

	/// <summary>
	/// Ascending by sellDate, so the earliest sale comes first.
	/// </summary>
	private static int TimeLimitSort(InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b)
	{
		return a.sellHistoryData.sellDate.CompareTo(b.sellHistoryData.sellDate);
	}
}
