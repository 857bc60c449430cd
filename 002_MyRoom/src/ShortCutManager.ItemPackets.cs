/*
 * Four coroutine overloads bring item shortcut slots back in line with the server inventory. Each
 * one requests the bag list and waits for GetEquipList. It then rewrites the ItemShortcutData of
 * matching slots with an ItemInfo built from the bag entry, with icon path and name looked up in
 * the global item data. Finally it redraws the buttons from m_EqListPacket and the bags. The
 * item-number overloads match bag entries by itemNo and then find slots by unique number. The
 * unique-ID overloads match directly and clear slots whose item has left the bag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ShortCutManager : MonoBehaviour
{
	/// <summary>
	/// Refreshes every shortcut slot holding a bag entry of item number in_itemNo with fresh count,
	/// icon and name. Other slots still indexed by in_itemNo after that are cleared, then the buttons are
	/// redrawn.
	/// </summary>
	public IEnumerator ApplyAllItemShortCutPacket(int in_itemNo)
	{
		InventoryListResponsePacket.Bag[] bags = null;
		// The bag list must arrive before GetEquipList and the loop, because bags is only assigned
		// inside this callback.
		yield return NetManager.inst.ExchangePacket(delegate(InventoryListResponsePacket obj)
		{
			bags = obj.inBag;
		}, new InventoryListRequestPacket());
		yield return GetEquipList();
		// Records every slot rewritten below so the clearing pass can spare them.
		List<int> refreshedIndexs = new List<int>();
		for (int j = 0; j < bags.Length; j++)
		{
			if (bags[j].itemNo != in_itemNo)
			{
				continue;
			}
			// Slots are found by unique number here, so several bag entries with the same item
			// number each update their own slots.
			int[] itemIndexs2 = myCharaShortcut.GetItemIndexs(bags[j].itemUniqueNo);
			if (itemIndexs2.Length <= 0)
			{
				continue;
			}
			for (int k = 0; k < itemIndexs2.Length; k++)
			{
				ItemInfo itemInfo = new ItemInfo(bags[j].itemUniqueNo, bags[j].itemNo, bags[j].itemCount);
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
				itemInfo.m_itemTexture = itemElement.iconPath;
				itemInfo.m_itemName = itemElement.jpName;
				ItemShortcutData itemShortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[itemIndexs2[k]];
				itemShortcutData.itemInfo = itemInfo;
				myCharaShortcut.ShortcutSet(itemIndexs2[k], itemShortcutData);
				refreshedIndexs.Add(itemIndexs2[k]);
			}
		}
		// Example: bag unique 5 fills slots 2 and 4, but lookup by item number yields 2, 4 and 6,
		// so only slot 6 is reset.
		List<int> itemIndexs = myCharaShortcut.GetItemIndexs(in_itemNo);
		if (itemIndexs.Count > 0)
		{
			for (int i = 0; i < itemIndexs.Count; i++)
			{
				if (refreshedIndexs.Contains(itemIndexs[i]))
				{
					continue;
				}
				ShortcutReset(itemIndexs[i]);
			}
		}
		ShortCutButtonUpdate(m_EqListPacket, bags);
	}

	/// <summary>
	/// Same refresh for several item numbers, but no slot is cleared, so shortcuts whose stack left
	/// the bag keep their old info.
	/// </summary>
	public IEnumerator ApplyAllItemShortCutPacket(int[] in_itemNo)
	{
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket(delegate(InventoryListResponsePacket obj)
		{
			bags = obj.inBag;
		}, new InventoryListRequestPacket());
		yield return GetEquipList();
		for (int i = 0; i < in_itemNo.Length; i++)
		{
			for (int j = 0; j < bags.Length; j++)
			{
				if (bags[j].itemNo != in_itemNo[i])
				{
					continue;
				}
				// Each bag entry whose itemNo is in the requested list refreshes every slot bound
				// to its unique number.
				int[] itemIndexs = myCharaShortcut.GetItemIndexs(bags[j].itemUniqueNo);
				if (itemIndexs.Length <= 0)
				{
					continue;
				}
				for (int k = 0; k < itemIndexs.Length; k++)
				{
					ItemInfo itemInfo = new ItemInfo(bags[j].itemUniqueNo, bags[j].itemNo, bags[j].itemCount);
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
					itemInfo.m_itemTexture = itemElement.iconPath;
					itemInfo.m_itemName = itemElement.jpName;
					ItemShortcutData itemShortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[itemIndexs[k]];
					itemShortcutData.itemInfo = itemInfo;
					myCharaShortcut.ShortcutSet(itemIndexs[k], itemShortcutData);
				}
			}
		}
		ShortCutButtonUpdate(m_EqListPacket, bags);
	}

	public IEnumerator ApplyAllItemShortCutPacket(long in_uniqueID)
	{
		// Slots are checked before any request, so an item with no shortcut costs no network
		// exchange.
		int[] itemIndexs = myCharaShortcut.GetItemIndexs(in_uniqueID);
		if (itemIndexs.Length <= 0)
		{
			yield break;
		}
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket(delegate(InventoryListResponsePacket obj)
		{
			bags = obj.inBag;
		}, new InventoryListRequestPacket());
		yield return GetEquipList();
		// Only the first bag entry with this unique number is used; the method redraws and stops
		// right after it.
		for (int j = 0; j < bags.Length; j++)
		{
			if (bags[j].itemUniqueNo != in_uniqueID)
			{
				continue;
			}
			int[] array = myCharaShortcut.GetItemIndexs(in_uniqueID);
			if (array.Length > 0)
			{
				// One ItemInfo is shared by all slots of this item, unlike the other overloads,
				// which build one per slot.
				ItemInfo itemInfo = new ItemInfo(bags[j].itemUniqueNo, bags[j].itemNo, bags[j].itemCount);
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
				itemInfo.m_itemTexture = itemElement.iconPath;
				itemInfo.m_itemName = itemElement.jpName;
				for (int k = 0; k < array.Length; k++)
				{
					ItemShortcutData itemShortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[array[k]];
					itemShortcutData.itemInfo = itemInfo;
					myCharaShortcut.ShortcutSet(array[k], itemShortcutData);
				}
			}
			ShortCutButtonUpdate(m_EqListPacket, bags);
			yield break;
		}
		// Reached only when the unique number is absent from the bag, so every slot that held it
		// is cleared.
		for (int i = 0; i < itemIndexs.Length; i++)
		{
			ShortcutReset(itemIndexs[i]);
		}
		ShortCutButtonUpdate(m_EqListPacket, bags);
	}

	public IEnumerator ApplyAllItemShortCutPacket(long[] in_uniqueID)
	{
		InventoryListResponsePacket.Bag[] bags = null;
		yield return NetManager.inst.ExchangePacket(delegate(InventoryListResponsePacket obj)
		{
			bags = obj.inBag;
		}, new InventoryListRequestPacket());
		yield return GetEquipList();
		for (int i = 0; i < in_uniqueID.Length; i++)
		{
			// Set once the bag holds this unique number; without it the slots would be reset after
			// being refreshed.
			bool found = false;
			for (int k = 0; k < bags.Length; k++)
			{
				if (bags[k].itemUniqueNo != in_uniqueID[i])
				{
					continue;
				}
				int[] array = myCharaShortcut.GetItemIndexs(in_uniqueID[i]);
				if (array.Length > 0)
				{
					for (int l = 0; l < array.Length; l++)
					{
						ItemInfo itemInfo = new ItemInfo(bags[k].itemUniqueNo, bags[k].itemNo, bags[k].itemCount);
						ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
						itemInfo.m_itemTexture = itemElement.iconPath;
						itemInfo.m_itemName = itemElement.jpName;
						ItemShortcutData itemShortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[array[l]];
						itemShortcutData.itemInfo = itemInfo;
						myCharaShortcut.ShortcutSet(array[l], itemShortcutData);
					}
				}
				found = true;
				break;
			}
			if (found)
			{
				continue;
			}
			// The unique number is gone from the bag, so its slots are cleared, and an empty slot
			// list skips this.
			int[] itemIndexs = myCharaShortcut.GetItemIndexs(in_uniqueID[i]);
			if (itemIndexs.Length <= 0)
			{
				continue;
			}
			for (int j = 0; j < itemIndexs.Length; j++)
			{
				ShortcutReset(itemIndexs[j]);
			}
		}
		// The buttons are redrawn once after all IDs, which keeps them from flickering through
		// partial states.
		ShortCutButtonUpdate(m_EqListPacket, bags);
	}
}
