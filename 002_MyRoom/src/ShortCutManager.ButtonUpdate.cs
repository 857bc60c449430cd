/*
 * Keeps the character's item shortcut slots in step with inventory and equipment data, and draws
 * the current page of slots onto the shortcut buttons. Each item slot is rebuilt by matching its
 * unique item id against the bag list and taking the name and icon from the item master; a slot
 * whose item is gone is reset. The refresh coroutines fetch the inventory and then the equipment
 * list before rebuilding. Every rebuild ends by caching both packets in m_ItemList and
 * m_EqListPacket and redrawing. Page changes redraw from those cached packets, and using an item
 * stamps cool times on all idle item slots at once.
 */
using UGUI;
using UnityEngine;

public partial class ShortCutManager : MonoBehaviour
{
	//アイテムショートカットの設定
	public void ItemInfoCreate(InventoryListResponsePacket in_resPacket, long in_itemUniqueID, ref ItemShortcutData itemShortcutData)
	{
		ItemInfo itemInfo;
		ItemElement itemData;

		// Only the first bag entry with a matching unique id is used; if none matches, or the item
		// master marks the item as dismissed, the caller's itemShortcutData is left unchanged.
		for (int i = 0; i < in_resPacket.inBagItemCount; i++)
		{
			if (in_resPacket.inBag[i].itemUniqueNo != in_itemUniqueID)
				continue;
			itemInfo = new ItemInfo(
					in_resPacket.inBag[i].itemUniqueNo,
					in_resPacket.inBag[i].itemNo,
					in_resPacket.inBag[i].itemCount
				   );
			itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);

			if (itemData.isDismissal)
				return;
			itemInfo.m_itemTexture = itemData.iconPath;
			itemInfo.m_itemName = itemData.jpName;

			itemShortcutData.itemInfo = itemInfo;

			return;
		}
	}

	public void ItemInfoCreate(InventoryListResponsePacket in_resPacket, long in_itemUniqueID, int in_shortcutIndex)
	{
		ItemInfo itemInfo;
		ItemElement itemData;
		ItemShortcutData itemShortcutData;
		// Unlike the ref overload there is no dismissal check here; a match builds a fresh slot
		// and saves it under in_shortcutIndex with the unique id passed as a string, and no match
		// does nothing.
		for (int i = 0; i < in_resPacket.inBagItemCount; i++)
		{
			if (in_resPacket.inBag[i].itemUniqueNo != in_itemUniqueID)
				continue;
			itemInfo = new ItemInfo(
					in_resPacket.inBag[i].itemUniqueNo,
					in_resPacket.inBag[i].itemNo,
					in_resPacket.inBag[i].itemCount
				   );
			itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
			itemInfo.m_itemTexture = itemData.iconPath;
			itemInfo.m_itemName = itemData.jpName;
			itemShortcutData = new ItemShortcutData(in_itemUniqueID);
			itemShortcutData.itemInfo = itemInfo;

			ShortcutSave(itemShortcutData, ShortcutKind.Item, in_shortcutIndex, in_itemUniqueID.ToString());
			return;
		}
	}

	void SkillInfoCreate(int in_skillItemNo, ref SkillShortcutData skillShortcutData)
	{
		// Both lookups are dereferenced directly, so the skill item and the skill its
		// charge0_normal_skill_id points at must be present in the master data.
		var skillItemData = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(in_skillItemNo);
		//スキルリストより基礎No(SkillNo=重複するアイテム中で基礎のスキル)取得
		var baseSkillData = GlobalResources.GLOBAL_RESOURCES.skillData.find(skillItemData.charge0_normal_skill_id);

		// Name, level and icon come from the skill item, while the skill point and job exp costs
		// and skillNo come from that base skill.
		var skillInfo = new SkillInfo(
				skillItemData.japanese_name,
				skillItemData.skill_level,
				baseSkillData.consume_skill_point,//スキルポイント
				baseSkillData.consume_jobexp,  //スキル経験値
				skillItemData.icon_texture_name);
		skillInfo.skillNo = baseSkillData.skill_no;
		skillInfo.skillItemNo = skillItemData.skill_item_no;
		skillShortcutData.skillInfo = skillInfo;
	}

	/// <summary>
	/// ショートカットの更新(アイテム)
	/// </summary>
	public System.Collections.IEnumerator ItemShortCutUpdate(int in_itemNo)
	{
		//アイテム所持の取得
		yield return GetInventoryItemList();

		//装備品の取得
		yield return GetEquipList();

		// Every item slot is rebuilt from the packets just fetched, not only the one for
		// in_itemNo.
		AllItemUpdate(m_ItemList, m_EqListPacket);
	}

	public Coroutine itemShortCutUpdate(int[] in_itemNo)
	{
		// Returns the Unity Coroutine so a caller can yield on it until both fetches and the
		// rebuild have finished.
		return StartCoroutine( ItemShortCutUpdate(in_itemNo));
	}

	/// <summary>
	/// ショートカットの更新(アイテム)
	/// </summary>
	public System.Collections.IEnumerator ItemShortCutUpdate(int[] in_itemNo)
	{
		//アイテム所持の取得
		yield return GetInventoryItemList();

		//装備品の取得
		yield return GetEquipList();

		AllItemUpdate(m_ItemList, m_EqListPacket);
	}

	/// <summary>
	/// ショートカットの更新(ユニークなアイテム)
	/// </summary>
	public System.Collections.IEnumerator ItemShortCutUpdate(long in_uniqueID)
	{
		//アイテム所持の取得
		yield return GetInventoryItemList();

		//装備品の取得
		yield return GetEquipList();

		AllItemUpdate(m_ItemList, m_EqListPacket);
	}

	public System.Collections.IEnumerator ItemShortCutUpdate(long[] in_uniqueID)
	{
		//アイテム所持の取得
		yield return GetInventoryItemList();

		//装備品の取得
		yield return GetEquipList();

		AllItemUpdate(m_ItemList, m_EqListPacket);
	}

	//全体更新
	public System.Collections.IEnumerator AllItemShortCutUpdate()
	{
		//アイテム所持の取得
		yield return GetInventoryItemList();

		//装備品の取得
		yield return GetEquipList();

		AllItemUpdate(m_ItemList, m_EqListPacket);
	}

	public void AllItemUpdate(InventoryListResponsePacket.Bag[] bags, EquipListResponsePacket equipInfo)
	{
		// Walks every slot, not just the visible page. Items no longer in the bag are reset;
		// non-item slots such as skills are left as they are.
		for (int i = 0; i < myCharaShortcut.shortcutData.Length; i++)
		{
			var itemShortcutData = myCharaShortcut.shortcutData[i] as ItemShortcutData;
			if (itemShortcutData == null)
			{
				if (myCharaShortcut.shortcutData[i] == null)
					ShortcutReset(i);
				continue;
			}

			// Matching is by unique id, so a slot follows one item instance; the count shown comes
			// from the bag, e.g. a stack that dropped from 5 to 4 shows 4.
			int idx = System.Array.FindIndex(bags, p => p.itemUniqueNo == itemShortcutData.itemUniqueID);

			if (idx < 0)
			{
				ShortcutReset(i);
				continue;
			}

			ItemInfo itemInfo = new ItemInfo(
				bags[idx].itemUniqueNo,
				bags[idx].itemNo,
				bags[idx].itemCount);

			var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);

			itemInfo.m_itemName = itemData.jpName;
			itemInfo.m_itemTexture = itemData.iconPath;

			itemShortcutData.itemInfo = itemInfo;
			myCharaShortcut.ShortcutSet(i, itemShortcutData);
		}


		// Passing the arrays on makes them the cached packets that later page changes redraw from.
		ShortCutButtonUpdate(equipInfo, bags);
	}

	//全体更新
	public void AllItemUpdate(System.Collections.Generic.List<InventoryListResponsePacket.Bag> bagList, EquipListResponsePacket equipInfo)
	{
		for (int i = 0; i < myCharaShortcut.shortcutData.Length; i++)
		{
			var itemShortcutData = myCharaShortcut.shortcutData[i] as ItemShortcutData;
			if (itemShortcutData == null)
			{
				if (myCharaShortcut.shortcutData[i] == null)
					ShortcutReset(i);
				continue;
			}

			// Same pass as the array overload, searching the List directly.
			var idx = bagList.FindIndex(p => p.itemUniqueNo == itemShortcutData.itemUniqueID);

			if (idx < 0)
			{
				ShortcutReset(i);
				continue;
			}

			var bag = bagList[idx];
			ItemInfo itemInfo = new ItemInfo(bag.itemUniqueNo, bagList[idx].itemNo, bagList[idx].itemCount);

			var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);

			itemInfo.m_itemTexture = itemData.iconPath;
			itemInfo.m_itemName = itemData.jpName;

			itemShortcutData.itemInfo = itemInfo;
			myCharaShortcut.ShortcutSet(i, itemShortcutData);
		}

		// The list is copied to an array because the cached m_ItemList is an array.
		ShortCutButtonUpdate(equipInfo, bagList.ToArray());
	}


	//**************************************************
	// ボタンの更新(ショートカットボタンを切り替えたら発火)
	//**************************************************
	public void ShortCutChange()
	{
		// Pages cycle: with ShortcutPageMax 3, page 2 steps to 3 and wraps to 0.
		ShortCutIndex++;
		while (ShortCutIndex >= ShortcutPageMax) { ShortCutIndex = 0; }

		ShortCutButtonUpdate(m_EqListPacket, m_ItemList);
	}

	//**************************************************
	// ボタンの更新(インデックスを指定)
	//**************************************************
	public void ShortCutChange(int index)
	{
		ShortCutIndex = index;
		// Out-of-range indexes fall back to page 0 rather than to the last page: with
		// ShortcutPageMax 3, both 5 and -1 become 0.
		while (ShortCutIndex >= ShortcutPageMax) { ShortCutIndex = 0; }
		while (ShortCutIndex < 0) { ShortCutIndex = 0; }

		ShortCutButtonUpdate(m_EqListPacket, m_ItemList);
	}

	//**************************************************
	// ショートカットボタンの更新
	//**************************************************
	public void ShortCutButtonUpdate()
	{
		// Passes null for both packets, which replaces the cached m_EqListPacket and m_ItemList
		// with null before redrawing.
		StartCoroutine(ShortCutButtonUpdateTask(null, null));
	}

	public void ShortCutButtonUpdate(EquipListResponsePacket EqListPacket,
		InventoryListResponsePacket.Bag[] ItemList)
	{
		StartCoroutine(ShortCutButtonUpdateTask(EqListPacket, ItemList));
	}

	//**************************************************
	// ショートカットボタンの更新(引数でアイテム情報渡す)
	//**************************************************
	private System.Collections.IEnumerator ShortCutButtonUpdateTask(
		EquipListResponsePacket EqListPacket,
		InventoryListResponsePacket.Bag[] ItemList)
	{
		// Caching here is what lets ShortCutChange redraw later without being handed new packets.
		m_EqListPacket = EqListPacket;
		m_ItemList = ItemList;
		yield return ShortCutButtonUpdateTask();
	}

	//**************************************************
	// 表示中のページのボタンへショートカットを反映
	//**************************************************
	private System.Collections.IEnumerator ShortCutButtonUpdateTask()
	{
		if (myCharaShortcut == null)
		{
			yield break;
		}

		// Button i shows slot (page × buttons + i) of the mode's list (the emotions' in emotion
		// mode, the boarded weapon's skills in boarding mode, as AllShortCutUpdate draws them);
		// a slot past the shortcut count or an empty one leaves its button reset.
		int baseIndex = ShortCutGetIndex();
		// Boarding mode draws through UpdateBoardingShortCut and skips the per-button loop, but
		// still raises onUpdateShortCut with the page.
		if (m_mode == ShortcutMode.Boarding)
		{
			UpdateBoardingShortCut(baseIndex);
			onUpdateShortCut.Invoke(ShortCutIndex);
			yield break;
		}
		for (int i = 0; i < shortcutControllers.Length; i++)
		{
			UGUI.SkillTouchButtonController sc = shortcutControllers[i];
			int index = baseIndex + i;
			// With four buttons on page 2, baseIndex is 8 and button 3 reads slot 11.
			ShortcutData data = (index < SHORTCUT_MAX_COUNT) ? (m_mode == ShortcutMode.Emotion ? myEmotionCharaShortcut.shortcutData : myCharaShortcut.shortcutData)[index] : null;

			if (data is SkillShortcutData)
			{
				SkillShortcutData skillData = (SkillShortcutData)data;
				// A slot without a SkillInfo takes its icon from the skill's own skill item; the
				// seal state is looked up by skill item number.
				string textureName = (skillData.skillInfo != null) ? skillData.skillInfo.textureName : skillData.skill.skillitem.icon_texture_name;
				sc.ShortCutSet(skillData.skill, textureName, skillData.skill.CoolStartTime, skillData.skill.CoolEndTime,
					m_EqListPacket, m_ItemList, skillData.eqPacketUseTime, skillData.forceNotUseSkillTime,
					m_sealed_skill_manager.IsSealdSkill(skillData.skill.SkillItemNo));
			}
			else if (data is ItemShortcutData)
			{
				ItemShortcutData itemData = (ItemShortcutData)data;
				// An item slot whose info was never filled, e.g. when ItemInfoCreate found no
				// match, is shown as empty.
				if (itemData.itemInfo == null)
				{
					sc.ButtonReset();
					continue;
				}
				sc.ShortCutSet(itemData.itemInfo, itemData.coolStartTime, itemData.coolEndTime);
			}
			else if (data is EmotionShortcutData)
			{
				sc.ShortCutSet(((EmotionShortcutData)data).emotionEle);
			}
			else if (data is SpecialShortcutData)
			{
				SpecialShortcutData specialData = (SpecialShortcutData)data;
				// A special shortcut with no element is never shown as sealed.
				bool isSealed = specialData.ele != null && m_sealed_skill_manager.IsSealdSkill(specialData.ele.skill_item_no);
				sc.ShortCutSet(specialData.kind, specialData.ele, isSealed);
			}
			else
			{
				sc.ButtonReset();
			}
		}

		// Listeners get the page index only after every button has been drawn.
		onUpdateShortCut.Invoke(ShortCutIndex);
	}

	public void ResetShortcutButton()
	{
		// Only the buttons are cleared; the slot data in myCharaShortcut stays as it is.
		for (int i = 0; i < shortcutControllers.Length; i++)
		{
			shortcutControllers[i].ButtonReset();
		}
	}

	private int ShortCutGetIndex()
	{
		// Page times button count: page 1 with 5 buttons starts at slot 5.
		return ShortCutIndex * shortcutControllers.Length;
	}

	/// <summary>
	/// 复数的道具控件的冷却时间是不相关的式共通化
	/// </summary>
	/// <param name="sTime">発動開始時刻</param>
	/// <param name="isPvRule">对战规则是否有无的判定</param>
	/// <param name="isEquip">是否装备的判定</param>
	private void ItemAllSetCoolTime(float sTime, bool isPvRule, bool isEquip, ItemElement equipItem)
	{
		ItemShortcutData itemShortcutData;
		ItemElement itemData;
		float coolTime;
		bool isEquipTarget;
		int myCharaShortcutBaseIndex = ShortCutGetIndex();
		// Walks every slot, not only the visible page, so one use starts cool time on all idle
		// item shortcuts.
		for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			if (myCharaShortcut.shortcutData[i] == null) continue;
			if (!(myCharaShortcut.shortcutData[i] is ItemShortcutData)) continue;
			itemShortcutData = (ItemShortcutData)myCharaShortcut.shortcutData[i];
			if (itemShortcutData.itemInfo == null)
				continue;
			//クールタイム中のものは更新しない
			if (itemShortcutData.coolEndTime > sTime)
				continue;
			//アイテムマスターデータから情報取得
			itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemShortcutData.itemInfo.m_itemNo);
			//クールタイム計算(道具クールタイム=道具クールタイム×定数：SkillEffecete.txt参照)
			coolTime = 0;
			// The duration is chosen in order: PvP scales the item's own cool time by
			// m_PvItemUsedCoolTime, siege (a live TowerAttackController) uses the flat
			// m_SiegeItemUsedCoolTime, and otherwise the item's cool time is used unless it is
			// zero or less, e.g. 0 falls back to m_ItemUsedCoolTime while 3 stays 3.
			if (isPvRule)//pvp
			{
				coolTime = itemData.cooltime * m_PvItemUsedCoolTime;
			}
			else if (TowerAttackController.m_inst != null)//siege
			{
				coolTime = m_SiegeItemUsedCoolTime;
			}
			else
			{
				coolTime = itemData.cooltime <= 0 ? m_ItemUsedCoolTime : itemData.cooltime;
			}

			isEquipTarget = false;
			// equipItem is read only when isEquip is true; when it and this slot's item are both
			// equipment, the equip cool time replaces whatever was chosen above.
			if (isEquip && itemData.isEquip && equipItem.isEquip) //装備
			{
				coolTime = m_ShortCutEquipCoolTime;
				isEquipTarget = true;
			}

			itemShortcutData.coolStartTime = sTime;
			// Example: sTime 100 with coolTime 3 gives coolEndTime 103, so a later call with sTime
			// 102 skips this slot as still cooling.
			itemShortcutData.coolEndTime = sTime + coolTime;

			// Converts the slot index to a button index on the current page; it is used only when
			// the slot lies in the visible range checked next.
			int shortcutControllerIndex = i - POKET_ITEM_COUNT * ShortCutIndex;
			myCharaShortcut.ShortcutSet(i, itemShortcutData);

			if (myCharaShortcutBaseIndex <= i &&
				i < myCharaShortcutBaseIndex + POKET_ITEM_COUNT
				)
			{
				//コントローラーがアイテム以外だったら通らない
				if (shortcutControllers[shortcutControllerIndex].kind == ShortcutKind.Item)
				{
					shortcutControllers[shortcutControllerIndex].SetCoolTime(
					sTime,
					itemShortcutData.coolEndTime,
					false);
				}
			}

			// Only equipment slots are written out through ShortcutSave, together with their cool
			// start and end times; the others are stored just through ShortcutSet.
			if (!isEquipTarget)
				continue;

			ShortcutSave(itemShortcutData, itemShortcutData.kind,
				i, itemShortcutData.itemUniqueID.ToString(),
				itemShortcutData.coolStartTime, itemShortcutData.coolEndTime);
		}
	}

}
