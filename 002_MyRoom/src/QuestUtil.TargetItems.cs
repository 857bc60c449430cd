/*
 * Turns quest target items and bag entries into display strings for the quest menus. It also
 * answers item questions those menus ask: held counts, remaining world-quest counts, open items
 * and DP recovery items. Item names are built from string table pieces around the item's Japanese
 * name, with weapon and armour upgrade levels read from the bag entry's unique info. Lookups read
 * static game data through GlobalResources and compare it against the inventory and equipment
 * packets passed in. GetCollectItemCnt filters bag entries through isFinishItemEnable, which in
 * turn asks isEquipItem, so locked or equipped items are never counted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed partial class QuestUtil : QuestUtilBase
{
	//　引数で渡された情報を表示用に変換する
	public static string ConvertTargetItemName(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
	{
		//　各変数初期化
		string equipEnhanceStr = string.Empty;
		WeaponTypeElement weaponTypeInfo = null;
		string name = string.Empty;

		//　ユニーク情報からキャラクター限定アイテム名取得
		string charaName = CommonUtil.GetUnlockEquipLvItemCharaName(_uniqueInfo.BagItem);

		// The front marker is added for character-bound items and also for enhanced items, but the
		// closing marker at the end is added only when a character name was found.
		if (charaName != string.Empty || CommonUtil.GetItemTypeEnhanced(_uniqueInfo.BagItem))
		{
			name += StringTable.StringTableGetValue("LimitEquipFrontName");
		}

		//　武器強化
		if (_itemElement.isWeapon)
		{
			//　武器種の補正があるかどうか
			if (_uniqueInfo.BagItem.uneven_reduce != 1)
			{
				// Any uneven_reduce other than 1 is looked up as a weapon type id; when it is 1 or
				// no weapon type is found, the weapon type slot of the format stays empty.
				weaponTypeInfo = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(_uniqueInfo.BagItem.uneven_reduce);
				if (weaponTypeInfo != null)
				{
					equipEnhanceStr = weaponTypeInfo.name;
				}
				else
				{
					equipEnhanceStr = string.Empty;
				}
			}

			// The format gets three arguments in this order: the item name, the weapon type name
			// (possibly empty) and the upgrade count from the weapon packet.
			name += string.Format(StringTable.StringTableGetValue("ItemListEquipStrong"),
				_itemElement.jpName,
				equipEnhanceStr,
				_uniqueInfo.BagItemInfo.weoinResPacket.inUpgradeCount);
		}
		//　装備製錬
		else if (_itemElement.isArmor)
		{
			// Armour that cannot be upgraded has no refine level, so only the plain name is shown.
			if (!_itemElement.isUpgradePossibleEquipType)
			{
				name += _itemElement.jpName;
			}
			else
			{
				//　装備練成レベル表示
				name = string.Concat(name, _itemElement.jpName, StringTable.StringTableGetValue("AvatorEquipName"), _uniqueInfo.BagItemInfo.clothResPacket.inUpgradeCount);
			}
		}
		else
		{
			name += _itemElement.jpName;
		}

		//　キャラクター名表示
		if (charaName != string.Empty)
		{
			name += StringTable.StringTableGetValue("LimitEquipBackName");
		}
		return name;
	}

	//　引数で渡された情報を表示用に変換する　効果説明用
	public static string ConvertTargetItemEffect(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestTargetInfo _targetItem)
	{
		string retStr = string.Empty;

		// 装備品以外
		if (!_itemElement.isArmor &&
			!_itemElement.isWeapon)
		{
			// For materials the text is the needed count from the quest target; with no target the
			// result stays empty.
			if (_targetItem != null)
			{
				retStr = string.Format(StringTable.StringTableGetValue("ItemMaterialListNeedCount"), _targetItem.num);
			}
		}
		else
		{
			// Weapons and armour show their effect text instead of a count.
			retStr = ItemBagUIManager.ItemEffectGet(_uniqueInfo.BagItemInfo);
		}
		return retStr;
	}
	public static string ConvertWorldTargetItemEffect(QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo,int _selectCount)
	{
		string retStr = string.Empty;
		// Uses the same need-count format as ConvertTargetItemEffect, but fills it with the
		// caller's selected count.
		retStr = string.Format(StringTable.StringTableGetValue("ItemMaterialListNeedCount"), _selectCount);
		return retStr;
	}

	//　引数で渡された情報を表示用に変換する　アイテム説明用
	public static string ConvertTargetItemListEffect(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
	{
		string retStr = string.Empty;

		//　コモンカレンシーアイテム
		if(!_itemElement.isWeapon && 
			!_itemElement.isArmor)
		{
			// Non-equipment shows how many of the item are held, taken from the unique info rather
			// than from the bag array.
			retStr = string.Format(StringTable.StringTableGetValue("ItemHavingCount"), _uniqueInfo.ItemCount);
		}
		else //　装備品
		{
			retStr = ItemBagUIManager.ItemEffectGet(_uniqueInfo.BagItemInfo);
		}
		return retStr;
	}
	public static string ConvertWorldTargetItemListEffect(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo,QuestElement _questElement,QuestAcceptInfo? _acceptQuestInfo)
	{
		int remainNum = 0;
		string retStr = string.Empty;

		//　残り個数
		remainNum = GetWorldTargetItemRemainNum(_itemElement, _questElement, _acceptQuestInfo);

		// Format arguments in order: the held count, the count label, and the remaining count from
		// GetWorldTargetItemRemainNum.
		retStr += string.Format(StringTable.StringTableGetValue("WorldMaterialCountCompList"),
			_uniqueInfo.ItemCount,
			StringTable.StringTableGetValue("WorldMaterialCount"),
			remainNum);

		return retStr;
	}

	//　アイテムの詳細を表示
	public static string ConvertTargetItemDetail( QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
	{
		// Places the item's description and the detail heading into the SystemMarks12 format.
		return string.Format(StringTable.StringTableGetValue("SystemMarks12"),
			_uniqueInfo.descInfo.desc,
			StringTable.StringTableGetValue("ItemBagDetailWindowDetailDescription"));
	}

	// バーのスプライトの色を変える
	public static void ChangeBarSpriteColor(bool _b, UISlicedSprite _sprite)
	{
		if (_b)
		{
			_sprite.spriteName = "Gage_02";
			// Selected state uses the highlight gauge sprite tinted green at alpha 80 of 255. The
			// else branch restores the default sprite with opaque white, so a reused sprite does
			// not keep the tint.
			_sprite.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			_sprite.spriteName = "Gage_Default";
			_sprite.color = new Color32(255, 255, 255, 255);
		}
	}

	/// <summary>
	/// Finds the first of the quest's three targets whose id equals the item number and returns its
	/// required num minus what has been collected for that slot. Example: target 2 matches with num
	/// 10 and world_item2_total_col 4, giving 6. With no match the result is 0, and it goes
	/// negative if more was collected than required.
	/// </summary>
	public static int GetWorldTargetItemRemainNum(ItemElement _itemElement,QuestElement _questElement,QuestAcceptInfo? _acceptQuestInfo)
	{
		int remain = 0;
		QuestTargetInfo[] _target = new QuestTargetInfo[3]
		{
		_questElement.targetItem1,
		_questElement.targetItem2,
		_questElement.targetItem3,
		};

		// Keeps the same order as the targets above, so slotIndex pairs each target with its
		// collected count. With no accept info every collected count is 0.
		int[] _alreadyCnt = new int[3]
		{
		(_acceptQuestInfo.HasValue) ? _acceptQuestInfo.Value.world_item1_total_col : 0,
		(_acceptQuestInfo.HasValue) ? _acceptQuestInfo.Value.world_item2_total_col : 0,
		(_acceptQuestInfo.HasValue) ? _acceptQuestInfo.Value.world_item3_total_col : 0
		};

		int slotIndex = 0;
		foreach (QuestTargetInfo targetInfo in _target)
		{
			if (_itemElement.itemNo == targetInfo.id)
			{
				remain = targetInfo.num - _alreadyCnt[slotIndex];
				break;
			}
			slotIndex++;
		}
		return remain;
	}

	// インスタンスマップに入る
	public static IEnumerator EnterInstanceMap(long _room_uid)
	{
		// The server moves the player into the reserved room; the field loads when its reply comes.
		CommonApi.PvpEnterMap(_room_uid);
		yield break;
	}

	// ワールドボスイベントインスタンスマップ入る
	public static IEnumerator EnterInstanceWorldBossMap(long _room_uid = 0L)
	{
		// A room uid of 0 enters the world boss room the server lists.
		yield return EnterWorldBossQuest(_room_uid);
	}

	// 受注情報の取得
	public static QuestAcceptInfo? GetAcceptQuestInfo(List<QuestAcceptInfo> _questAcceptInfo,int _quest_id)
	{
		// Returns the first entry with the quest id, or null when the list is null or nothing
		// matches, so callers must check HasValue.
		if (_questAcceptInfo != null)
		{
			foreach(QuestAcceptInfo acceptInfo in _questAcceptInfo)
			{
				if(_quest_id == acceptInfo.quest_id)
				{
					return acceptInfo;
				}
			}
		}
		return null;
	}

	// ワールドクエスト受注状況の取得
	public static QuestWorldServerStatusInfo? GetWorldQuestServerInfo(List<QuestWorldServerStatusInfo> _questSvrStatusInfo, int _quest_id)
	{
		// Uses the same first-match search as GetAcceptQuestInfo, run over server status entries.
		if (_questSvrStatusInfo != null)
		{
			foreach (QuestWorldServerStatusInfo statusInfo in _questSvrStatusInfo)
			{
				if (_quest_id == statusInfo.quest_id)
				{
					return statusInfo;
				}
			}
		}
		return null;
	}

	// DP回復アイテムを持っている
	public static bool isHaveDPRecoverItem(InventoryListResponsePacket.Bag[] _inventory)
	{
		bool ret = false;
		List<int> itemIDs = new List<int>();
		// ダンジョンPOINT修復アイテムの一覧をConstDataから取る
		List<ConstElement> itemListData = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		if (itemListData != null)
		{
			for (int i = 0; i < itemListData.Count; i++)
			{
				if (itemListData[i].value[0] != null)
				{
					itemIDs.Add(int.Parse(itemListData[i].value[0]));
				}
			}
		}

		InventoryListResponsePacket.Bag _bagItem;
		// Returns true on the first bag entry whose item number is in the list; otherwise false,
		// including when the list is empty.
		for (int i = 0; i < _inventory.Length; i++)
		{
			_bagItem = _inventory[i];
			foreach (int itemNo in itemIDs)
			{
				if (itemNo == _bagItem.itemNo)
				{
					return true;
				}
			}
		}

		return ret;
	}

	//　次のバトルのステージのアイテム情報を確認する
	public static IEnumerator UpdateBagItem()
	{
		// The quest menus read the bag that the open quest order menu holds, so that one is
		// fetched again.
		yield return UpdateBag();
	}

	//　次クエストへ進む時に王国やギルドにとぶポータルを生成するかのチェック
	public static IEnumerator GraidNextQuestPortalExec(Action<bool> _dst,int quest_id)
	{
		// No portal while a world boss room of this quest is still being fought. Otherwise the
		// callback gets true.
		QuestElement quest = GlobalResources.GLOBAL_RESOURCES.questData.find(quest_id);
		// An existing world boss map controller is taken to mean the player is in the boss room.
		// The callback is invoked once on each path before the coroutine ends.
		if (quest != null && quest.isWorldBossQuest && QuestWorldBossMapController.instance != null)
		{
			_dst(false);
			yield break;
		}
		_dst(true);
		yield break;
	}

	// クエストに指定されている開放アイテムを取得
	public static int GetQuestOpenItemID(QuestElement _questElement)
	{
		int retVal = 0;
		// ダンジョン開放アイテム一覧をConstDataから取る
		List<ConstElement> itemListData = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.QUEST_OPEN_ITEM);
		// Returns the open item id when it appears in the QUEST_OPEN_ITEM list, and 0 otherwise.
		// Example: an open_item_id of 5001 that is listed gives 5001. IsStockOpenQuestItem treats
		// 0 as not listed, so a listed id of 0 also reads as not listed.
		foreach (ConstElement element in itemListData)
		{
			if(_questElement.open_item_id == int.Parse(element.value[0]))
			{
				retVal = int.Parse(element.value[0]);
				break;
			}
		}
		return retVal;
	}

	// クエストの開放アイテムが売られているか (ダンジョン開放アイテム一覧にある)
	public static bool IsStockOpenQuestItem(QuestElement _questElement)
	{
		return GetQuestOpenItemID(_questElement) != 0;
	}

	// ロックされておらず装備中でもないアイテムかの判断
	public static bool isFinishItemEnable(InventoryListResponsePacket.Bag _bagItem, EquipListResponsePacket _eqinfo)
	{
		// Both conditions must hold: the bag entry is unlocked and its unique number is in neither
		// equipment list.
		return _bagItem.locked == false && isEquipItem(_bagItem.itemUniqueNo, _eqinfo) == false;
	}

	// 装備中の装備品かの判断
	private static bool isEquipItem(long _unique_id,EquipListResponsePacket _eqinfo)
	{
		bool retVal = false;
		// A unique id of 0 or less, or missing equipment info, counts as not equipped. Otherwise
		// the id is checked against both the equipped list and the avatar list.
		if (_unique_id > 0 && _eqinfo != null)
		{
			long[] inEquipItemList = _eqinfo.inEquipItemList;
			foreach (long data in inEquipItemList)
			{
				if (_unique_id == data)
				{
					retVal = true;
					break;
				}
			}
			long[] avatarItemList = _eqinfo.avatarItemList;
			foreach (long data in avatarItemList)
			{
				if (_unique_id == data)
				{
					retVal = true;
					break;
				}
			}
		}
		return retVal;
	}

	// クエストで必要なアイテムの所持数を取得
	public static int GetCollectItemCnt(QuestTargetInfo _target, InventoryListResponsePacket.Bag[] _bag,EquipListResponsePacket _eqinfo)
	{
		int cnt = 0;
		// Sums itemCount over every usable bag entry with the target id, so stacks add up.
		// Example: unlocked stacks of 3 and 2 plus a locked stack of 4 give 5. A target id of 0 or
		// less, or a null bag, gives 0.
		if (_target.id > 0)
		{
			if (_bag != null)
			{
				foreach (InventoryListResponsePacket.Bag _bagItem in _bag)
				{
					if (_target.id == _bagItem.itemNo && isFinishItemEnable(_bagItem,_eqinfo)==true)
					{
						cnt = cnt + _bagItem.itemCount;
					}
				}
			}
		}
		return cnt;
	}
}
