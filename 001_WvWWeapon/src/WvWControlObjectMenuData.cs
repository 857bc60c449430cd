/*
 * Reads the defense-battle placed-object menu table through DataListAbstract, keyed by object
 * control ID; one object can carry several menu rows. ReadKey pulls the key out of a row by
 * skipping the fields in front of it. ReadElement parses the whole row: the common flags, six work
 * strings whose meaning depends on the effect type, the IDs, and then the name, explanation and
 * icon. The work strings are parsed into type-specific fields only after the type is known. find
 * and findMenuList fetch the rows for an object through FindInternal.
 */
using System.Collections.Generic;
using Torrelix;
using UnityEngine;

//! 防衛戦：設置物メニューデータ.
public class WvWControlObjectMenuData : DataListAbstract<int, WvWControlObjectMenuElement>
{
    /// <summary>
    /// Byte length of the row prefix ahead of the strings, which ReadKey skips.
    /// </summary>
    private readonly int skipByte = 4;
	//! コンストラクタ.
	public WvWControlObjectMenuData() { }

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(WvWControlObjectMenuElement element)
	{
        return element.object_control_id;
	}

	/// <summary>
	/// Must stay in step with ReadElement's layout. After the 4-byte prefix it skips nine short
	/// strings (the six work strings and the three that ReadElement also skips) to land on the int
	/// that ReadElement stores as object_control_id. Adding a field before that int requires
	/// changing both methods.
	/// </summary>
	private int ReadKey(BinaryStreamReader reader)
	{
        reader.Skip(skipByte);
        const int skipOffset = 9;
        for (int i = 0; i < skipOffset; ++i)
        {
            reader.SkipShortString();
        }
		return reader.ReadInt();
	}
	
	private WvWControlObjectMenuElement ReadElement(BinaryStreamReader reader)
	{
		var element = new WvWControlObjectMenuElement();

		// 共通
		element.type     = reader.ReadByte();      // 効果種別
		element.enable_obelisk = reader.ReadBool();    // 効果有効：塔
		element.enable_gatedef = reader.ReadBool();    // 効果有効：門
		element.enable_core    = reader.ReadBool();    // 効果有効：核

		// 作業用
		string work_str1 = reader.ReadShortString();
		// The work strings are kept raw until the type is known; each case of the switch below
		// gives them its own meaning.
		string work_str2 = reader.ReadShortString();
		string work_str3 = reader.ReadShortString();
		string work_str4 = reader.ReadShortString();
		string work_str5 = reader.ReadShortString();
		string work_str6 = reader.ReadShortString();
        // These three strings are in the row but not used. Skipping them keeps the reader
        // positioned at object_control_id.
        reader.SkipShortString();
        reader.SkipShortString();
        reader.SkipShortString();
        
        // int型 use由来
        element.object_control_id = reader.ReadInt();         // 設置物管理ID
        element.id           = reader.ReadInt();         // 管理ID

        // 文字型 use由来
        element.skill_name       = reader.ReadShortString(); // 基礎術名称
        element.skill_explain    = reader.ReadShortString(); // 基礎術説明
        element.icon_name        = reader.ReadShortString(); // アイコンファイル名称

		// 効果種別別処理
		switch ((WvWControlObjectMenuElement.CONTROL_MENU_TYPE)element.type)
		{
			// HEAL 回復
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.HEAL:
				double work_double1 = 0;
				double work_double2 = 0;
				// TryParse sets the value to 0 when the text does not parse, so an empty or
				// malformed cell yields 0 rather than an exception.
				double.TryParse(work_str1, out work_double1);
				double.TryParse(work_str2, out work_double2);

				// Only HEAL rows get a HealInfo; it stays null for other types.
				element.HealInfo = new WvWControlHealInfo(work_double1, work_double2);
				break;

			// ADD_MHP HP加算
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP:
				// Three tiers of (add_max, occupy_time) come from pairs of work strings and go
				// into add_info[0] to add_info[2]. The cost field of each tier is not filled here.
				int.TryParse(work_str1, out element.add_info[0].add_max);			// 最大最大パワー：下限値
				int.TryParse(work_str2, out element.add_info[0].occupy_time);		// 占領所要時間：下限値
				int.TryParse(work_str3, out element.add_info[1].add_max);			// 最大最大パワー：上限値1
				int.TryParse(work_str4, out element.add_info[1].occupy_time);		// 占領所要時間：上限値1
				int.TryParse(work_str5, out element.add_info[2].add_max);			// 最大最大パワー：上限値2
				int.TryParse(work_str6, out element.add_info[2].occupy_time);		// 占領所要時間：上限値2
				break;

			// CHARGE チャージ
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE:
				int.TryParse(work_str1, out element.charge_min);				// 最小チャージ量
				int.TryParse(work_str2, out element.charge_max);				// 最大チャージ量
				int.TryParse(work_str3, out element.charge_interval);			// 付与間隔
				break;

			// ADD_DEF_MDEF_LV1 行動：防御力・防御魔力増加LV1	
			// ADD_DEF_MDEF_LV2 行動：防御力・防御魔力増加LV2
			// ADD_DEF_MDEF_LV3 行動：防御力・防御魔力増加LV3
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1:
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2:
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3:
				int.TryParse(work_str1, out element.add_defmdef_need_cost);			// 必要コスト
				int.TryParse(work_str2, out element.add_defmdef_occupy_time);		// 占領所要時間
				int.TryParse(work_str3, out element.add_defmdef_num);				// 適用量
				break;

			// SP_SUMMON_LV1 行動：特殊付与LV1
			// SP_SUMMON_LV2 行動：特殊付与LV2
			// SP_SUMMON_LV3 行動：特殊付与LV3
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1:
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
				int.TryParse(work_str1, out element.summon_need_cost);				// 必要コスト
				int.TryParse(work_str2, out element.summon_rule);					// 特殊付与ルール
				int.TryParse(work_str3, out element.summon_rule_option);			// 特殊ルールのオプション値
				break;
			// MOVE reads only the first work string, as the destination ID.
			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE:
				int wvw_move_id = 0;
				int.TryParse(work_str1, out wvw_move_id);
				element.WvWMoveId = wvw_move_id;
				break;

			case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CREATE_WEAPON:
				int.TryParse(work_str1, out element.createWeaponObjID);				// アップグレード対象
				int.TryParse(work_str2, out element.createWeaponID);				// 性能向上武器
				// CREATE_WEAPON reuses summon_need_cost for its crystal cost.
				int.TryParse(work_str3, out element.summon_need_cost);				// 必要クリスタル
				break;
		}

		// エクセルデータテーブルから、設定された言語用名称・説明を取得する.
		if (StringTable.languageType != LanguageType.Japanese)
		{
			// Keys use the management ID, not object_control_id. For example, id 12 looks up
			// "WvWControlObjectMenu12_1" for the name and "WvWControlObjectMenu12_2" for the
			// explanation. A missing key keeps the text read from the file.
			string stringTableXLS;

			// ●基礎術名称
			if (StringTable.XlsDataDictionary.TryGetValue("WvWControlObjectMenu" + element.id + "_1", out stringTableXLS))
			{
				element.skill_name = stringTableXLS;
			}

			// ●説明
			if (StringTable.XlsDataDictionary.TryGetValue("WvWControlObjectMenu" + element.id + "_2", out stringTableXLS))
			{
				element.skill_explain = stringTableXLS;
			}
		}

		// Rows whose type has no case above, such as PASS or TRANSPORT, come back with every
		// type-specific field at its default.
		return element;
	}

	public WvWControlObjectMenuElement find(int object_control_id, WvWControlObjectMenuElement.CONTROL_MENU_TYPE type)
	{
		// One object control ID can map to several rows. The first row whose type byte equals the
		// requested type is returned, or null when none does.
		List<WvWControlObjectMenuElement> ret = FindInternal(object_control_id);
		byte type_val = (byte)type;
		for(int i = 0; i < ret.Count; ++i){
			if (ret[i].type == type_val)
			{
				return ret[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Hands back the list FindInternal returns, without copying it here.
	/// </summary>
	public List<WvWControlObjectMenuElement> findMenuList(int object_control_id)
	{
		return FindInternal(object_control_id);
	}
}
