/*
 * Pushes state from the shortcut bar manager onto the on-screen skill buttons
 * (shortcutControllers) and onto the stored shortcut slots: the character bar, or the weapon-skill
 * bar while boarding. A stored slot maps to a button through the shown pocket, as pocket index
 * times pocket size plus button number. Item presses queue values in ItemUseArray, which fills
 * from the front, and ItemUseCheck starts one use and then clears the queue. Several checks are
 * returned as IEnumerator objects that already hold their parameters, for the caller to run as
 * coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class ShortCutManager : MonoBehaviour
{
	//指定したスキル（アイテム）のクールタイム設定
	public void SkillCoolTimeSet(SkillInstance sInst, int inSkillNo, float sTime, float eTime)
	{
		// Skill numbers of zero or below are ignored.
		if (inSkillNo <= 0) return;

		// sNo is taken as the first stored slot of the shown pocket, as the range check below uses
		// it.
		int sNo = ShortCutGetIndex();

		Shortcut shortcut = null;
		// While boarding, the weapon-skill bar's slots are searched instead of the character's.
		if (m_mode == ShortcutMode.Boarding)
		{
			shortcut = weaponSkill;
		}
		else
		{
			shortcut = myCharaShortcut;
		}
		// The loop does not stop at the first match, so every slot holding this skill number gets
		// the instance and the cool time.
		for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			if (shortcut.shortcutData[i] == null) continue;
			if (shortcut.shortcutData[i].kind != ShortcutKind.Skill) continue;

			SkillShortcutData sData =
				(SkillShortcutData)shortcut.shortcutData[i];

			if (sData.skillInfo == null) continue;
			if (sData.skillInfo.skillNo != inSkillNo) continue;

			//スキルインスタンスを覚えておく
			//後で回復し続けるスキルが掛かったかどうかを見る為に参照したい
			sData.skill = sInst;

			//ショートカットに登録しなおしておく
			shortcut.ShortcutSet(i, sData);

			//表示中のポケット以外はボタン更新なし
			if (i < sNo || i >= sNo + POKET_ITEM_COUNT) continue;

			// Turns a stored slot into a button number. For example, with a pocket size of 8 and
			// ShortCutIndex 1, slot 10 becomes button 2.
			int btnNo = i - POKET_ITEM_COUNT * ShortCutIndex;
			// The button may show something other than a skill, and then it gets no cool time.
			if (shortcutControllers[btnNo].kind != ShortcutKind.Skill) continue;

			//クールタイム情報渡し
			shortcutControllers[btnNo].SetCoolTime(sData.skill.CoolStartTime, sData.skill.CoolEndTime, false);
		}
	}

	//スキル使用などの理由で、他のスキル使用させないようにする処理
	public void AllButtonCancel()
	{
		for (int i = 0; i < shortcutControllers.Length; i++) {
			shortcutControllers[i].ButtonCancel ();
		}
	}

	/// <summary>
	/// Sets the same item-in-use flag on every button.
	/// </summary>
	public void AllItemUseFlag(bool in_useFlag)
	{
		for (int i = 0; i < shortcutControllers.Length; i++)
		{
			shortcutControllers[i].isItemUsing = in_useFlag;
		}
	}

	/// <summary>
	/// Returns true only when some other button is a skill, is held down, and holds the same
	/// skill_no as in_button.
	/// </summary>
	public bool SameButtonPressCheck(UGUI.SkillTouchButtonController in_button)
	{
		//対象がスキルじゃない場合は当処理対象スルー
		if (in_button.kind != ShortcutKind.Skill)
		{
			return false;
		}
		//いまショートカットに登録されているキーか
		for (int i = 0; i < shortcutControllers.Length; i++ )
		{
			//自分自身のボタンは除く
			if (in_button == shortcutControllers [i]) continue;

			//自分以外のショートカットポケットで製作中か
			if (!(shortcutControllers[i].kind == ShortcutKind.Skill && shortcutControllers [i].isPressing)) continue;

			// A pressed button with no skill instance never matches.
			if (in_button.skillInstance == null ||
			    in_button.skillInstance.normalSkill.skill_no != shortcutControllers [i].skillInstance.normalSkill.skill_no) continue;

			return true;
		}
		return false;
	}

	void ItemUseCheck()
	{
		// Queued values are 1-based button numbers, so 1 is subtracted. At least one entry must be
		// queued before this runs.
		UGUI.SkillTouchButtonController executeButton = shortcutControllers[ItemUseArray[0] - 1];

		for (int i = 0; i < ItemUseArray.Length; i++)
		{
			if (ItemUseArray[i] <= 0) break;
			if (executeButton.priority > ItemUseArray[i])
			{
				//優先順位の数字が一番小さい物が使われる
				//同じ優先順位だった場合は配列の小さい物が優先して使われる
				executeButton = shortcutControllers[ItemUseArray[i] - 1];
			}
		}

		// Only a chosen button that holds item info starts a use. The queue is cleared either way.
		if (executeButton != null && executeButton.itemInfo != null)
		{
			//使う
			ItemUse(executeButton);
		}

		ItemUseArrayReset();
	}
	//中身がスキルの場合は通過
	public void ItemUseArrayAdd(byte in_priority)
	{
		// The queue is full once its last slot is non-zero, and any further adds are dropped.
		if (ItemUseArray[ItemUseArray.Length - 1] > 0) return;

		for (int i = 0; i < ItemUseArray.Length; i++)
		{
			// The value goes into the first empty slot, so entries stay packed from the front in
			// order of arrival.
			if (ItemUseArray[i] > 0) continue;
			ItemUseArray[i] = in_priority;
			break;
		}
	}

	void ItemUseArrayReset()
	{
		for (int i = 0; i < ItemUseArray.Length; i++)
		{
			// Entries are packed from the front, so the first zero marks the end of the queue.
			if (ItemUseArray[i] == 0) break;
			ItemUseArray[i] = 0;
		}
	}

	//アイテム使用処理を複数Coroutineで投げると対象アイテムが使えない等が発生する為、複数回購入を共通で管理する
	public Coroutine ItemUse(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		// The Coroutine is returned so that a caller can yield until the item use has finished.
		return StartCoroutine(itemUse(in_shortcutButton));
	}
	IEnumerator itemUse(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		yield return WildPetItemUse(in_shortcutButton);
	}

	/// <summary>
	/// Sends the same equip list, bag data and time to every button, then to every skill slot of
	/// the character bar. The weapon-skill bar is not updated here.
	/// </summary>
	void SetUsedWeaponCheckEqlistInfo(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] bags, float eqPacketUseTime)
	{
		if (shortcutControllers != null)
		{
			for (int i = 0; i < shortcutControllers.Length; i++ )
			{
				shortcutControllers[i].SetUsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);

			}
		}
		// Slots that are empty or not skills give null from the cast and are skipped.
		for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			SkillShortcutData skillShortcutData = myCharaShortcut.shortcutData[i] as SkillShortcutData;
			if (skillShortcutData == null) continue;

			skillShortcutData.UsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);
		}
	}

	/// <summary>
	/// Undoes SetUsedWeaponCheckEqlistInfo on the same two sets of targets.
	/// </summary>
	void ResetUsedWeaponCheckEqlistInfo()
	{
		if (shortcutControllers != null)
		{
			for (int i = 0; i < shortcutControllers.Length; i++)
			{
				shortcutControllers[i].ResetUsedWeaponCheckEqlistInfo();
			}
		}
		for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			SkillShortcutData skillShortcutData = myCharaShortcut.shortcutData[i] as SkillShortcutData;
			if (skillShortcutData == null) continue;

			skillShortcutData.ResetUsedWeaponCheckEqlistInfo();
		}
	}

	//走るスキルなどのスキル発動中、そのスキルが発動できないようにする
	public void SetForceNotUseSkill(float forceNotUseSkillTime)
	{
		// The lock time goes to the buttons and to the stored character skill slots, so both stay
		// in step.
		if (shortcutControllers != null)
		{
			for (int i = 0; i < shortcutControllers.Length; i++)
			{
				shortcutControllers[i].SetForceNotUseSkill(forceNotUseSkillTime);
			}
		}
		for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			SkillShortcutData skillShortcutData = myCharaShortcut.shortcutData[i] as SkillShortcutData;
			if (skillShortcutData == null) continue;

			skillShortcutData.ForceNotUseSkill(forceNotUseSkillTime);
		}
	}

	/// <summary>
	/// Undoes SetForceNotUseSkill on the buttons and on the character skill slots.
	/// </summary>
	void ResetForceNotUseSkill()
	{
		if (shortcutControllers != null)
		{
			for (int i = 0; i < shortcutControllers.Length; i++)
			{
				shortcutControllers[i].ResetForceNotUseSkill();
			}
		}
		for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			SkillShortcutData skillShortcutData = myCharaShortcut.shortcutData[i] as SkillShortcutData;
			if (skillShortcutData == null) continue;

			skillShortcutData.ResetForceNotUseSkill();
		}
	}

	IEnumerator GetEquipList()
	{
		// The result arrives through the callback into m_EqListPacket. A caller must yield this
		// routine before it reads that field.
		yield return CommonUtil.GetEquipList((EquipListResponsePacket list) => { m_EqListPacket = list; });
	}
	IEnumerator GetInventoryItemList()
	{
		// Only the bag contents of the response are kept.
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket list) => { m_ItemList = list.inBag; });
	}


    public bool SetCreateExecReservation(byte value)
    {
        // A reservation is taken only when no creation is running and none is already reserved.
        // The false return tells the caller to back off. Reserving a value of zero leaves the slot
        // free.
        if (m_CreatingButtonNo <= 0 && m_CreateExecReservation <= 0)
        {
            //どちらも未使用なら、予約して処理実行
            m_CreateExecReservation = value;
            return true;
        }
        return false;
    }

    public Coroutine CreateMaterialCheckTask(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		return StartCoroutine(createMaterialCheckTask(in_shortcutButton));
	}
	IEnumerator createMaterialCheckTask(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		yield return CreateButton(in_shortcutButton);
	}


	//スキル生産物作成経由でないと、素材確認などの処理を通過できないようにするスキルを管理する処理
	public IEnumerator CreateMaterialCheck(System.Action<CreateSkillResult, int/*アイテムある数*/, int/*回数*/, long[]/*アイテムマスタID*/> res, SkillElement ele)
	{
		// Nothing runs here. The callback and skill element are stored in the iterator and used
		// once the caller steps it.
		CreateMaterialCheckIterator task = new CreateMaterialCheckIterator();
		task.res = res;
		task.ele = ele;
		return task;
	}

	public IEnumerator ShortcutSkillLearningCheck()
	{
		SkillLearningCheckIterator task = new SkillLearningCheckIterator();
		task.owner = this;
		return task;
	}

	//スキル表示直前のチェックを行う
	// The same check as at the bar's start, run by its iterator SkillLearningCheckWithDataIterator:
	// GetInitializeData reads the learned skills again and fills the bar from them.
	public IEnumerator ShortcutSkillLearningCheck(InventoryListResponsePacket.Bag[] bags, EquipListResponsePacket equipResponse,
		float use_eqlist_time_skillbtn,
		bool _jobchange)
    {
        // The inventory, the equipment and the job-change flag travel to the iterator as fields.
        SkillLearningCheckWithDataIterator task = new SkillLearningCheckWithDataIterator();
        task.owner = this;
        task.bags = bags;
        task.equipResponse = equipResponse;
        task.use_eqlist_time_skillbtn = use_eqlist_time_skillbtn;
        task._jobchange = _jobchange;
        return task;
    }

    public void SetNormalMode()
    {
        // The setter is called only on a real change of mode.
        if (Mode != ShortcutMode.Normal)
        {
            Mode = ShortcutMode.Normal;
        }
    }

	//ガーディアン契約中等で使用できなくなるスキルの管理
	public void SetSealedSkillButton(bool is_sealed, int skill_item_no)
	{
		// The sealed state is stored in the manager first, then copied to the buttons. Buttons
		// that do not hold this skill or item keep their flag.
		m_sealed_skill_manager.SetSealedSkill(is_sealed, skill_item_no);

		//ボタンにも状態設定
		UGUI.SkillTouchButtonController[] scs = shortcutControllers;
		for (int i = 0; i < scs.Length; ++i)
		{
			UGUI.SkillTouchButtonController sc = shortcutControllers[i];

			if (!sc.IsInSkillItem(skill_item_no))
				continue;
			
			sc.sealedSkill = is_sealed;
		}
	}

	public void ResetSealedSkillButton()
	{
		// Clears every seal in the manager and on every button.
		m_sealed_skill_manager.ResetSealedSkill();

		//ボタンにも状態設定
		UGUI.SkillTouchButtonController[] scs = shortcutControllers;
		for (int i = 0; i < scs.Length; ++i)
		{
			UGUI.SkillTouchButtonController sc = shortcutControllers[i];
			sc.sealedSkill = false;
		}
	}

	//スキルが強化された情報を送る
	public void InformSkillBoost(bool isBoost)
	{
		List<int> boostSkillList = myCharaShortcut.GetSkillBoostList();
		// With no boosted skills, no button is changed.
		if (boostSkillList.Count <= 0)
			return;

		// The button count is used as the pocket size. For example, with 8 buttons and pocket 2
		// the base is 16: boosted slot 19 maps to button 3, and slot 5 gives -11 and is skipped.
		int baseIndex = ShortCutIndex * shortcutControllers.Length;

		for (int i = 0; i < boostSkillList.Count; i++)
		{
			int index = boostSkillList[i] - baseIndex;

			if (index < 0 || index >= shortcutControllers.Length)
				continue;

			shortcutControllers[index].SetSkillBoostEnable(isBoost);
		}
	}
}
