/*
 * Holds one placed-object menu row for the defense battle. It records the effect type, whether the
 * effect applies to tower, gate and core, and a set of fields of which only those for its type are
 * filled by WvWControlObjectMenuData. AddStatusInfo is one tier of the HP-add effect, and each
 * element owns three of them. The nested enums list the effect types and the special grant rules.
 * type is kept as a raw byte, and the isXxx properties compare it against the enum values. The
 * label separator constants used for price and HP text are kept here as well.
 */
using UnityEngine;

/// <summary>
/// One tier of an HP-add effect. ToString prints "add_max:occupy_time:cost", for example
/// "100:30:0".
/// </summary>
public  class AddStatusInfo
{
	public int add_max;
	public int occupy_time;
	/// <summary>
	/// Not set by WvWControlObjectMenuData, so it stays 0 after loading.
	/// </summary>
	public int cost;

	public AddStatusInfo()
	{
		add_max = 0;
		occupy_time = 0;
		cost = 0;
	}

	public override string ToString()
	{
		return string.Format("{0}:{1}:{2}", add_max, occupy_time, cost);
	}
};

//! 防衛戦：設置物メニューデータ設置物効果種別
public class WvWControlObjectMenuElement
{
    //! 値段ラベルの区切り: 在庫/コスト、現在HP/最大HP、所持/必要クリスタル. NEED_CRISTAL は値段の色指定を閉じる.
    public const string NEED_SUMMON = "/";
    /// <summary>
    /// All four separators hold the same slash, so changing one affects only the labels that use
    /// that constant.
    /// </summary>
    public const string NEED_DEFENCE = "/";
    public const string HP_BASE = "/";
    public const string POSSESSION_CRISTAL = "/";
    public const string NEED_CRISTAL = "[-]";

    //! 防衛戦の設置物の効果
    public enum CONTROL_MENU_TYPE : byte
    {
        /// <summary>
        /// Values are stored as bytes in the row. The numbering is not in level order:
        /// ADD_DEF_MDEF_LV1 is 4 while LV2 and LV3 are 10 and 11, so compare by member rather than
        /// by numeric range.
        /// </summary>
        INVALID                    = 0,             // 無効
        HEAL                       = 1,             // 回復
        ADD_MHP                    = 2,             // ＨＰ加算
        CHARGE                     = 3,             // 行動：チャージ
        ADD_DEF_MDEF_LV1           = 4,             // 行動：防御力・防御魔力増加LV1
        PASS                       = 5,             // 行動：通常占領
        TRANSPORT                  = 6,             // 行動：移送投入
        SP_SUMMON_LV1              = 7,             // 行動：特殊付与LV1
        SP_SUMMON_LV2              = 8,             // 行動：特殊付与LV2
        SP_SUMMON_LV3              = 9,             // 行動：特殊付与LV3
        ADD_DEF_MDEF_LV2           = 10,            // 行動：防御力・防御魔力増加LV2
        ADD_DEF_MDEF_LV3           = 11,            // 行動：防御力・防御魔力増加LV3
		MOVE					   = 12,			// 行動：移動
		CREATE_WEAPON			   = 13,			// 行動：生成
		MOVE_LV1				   = 14,			// 行動：移動 (WvWMoveId の地点へ)
		
    }

    //! 特殊付与の付与ルール
    public enum SPECIAL_SUMMON_RULE
    {
        /// <summary>
        /// summon_rule holds one of these values as an int. ToString casts it to this enum, and a
        /// value with no member prints as the number.
        /// </summary>
        INVALID                    = 0,             // 無し
        NONE                       = 1,             // 一人から
        SCORE_RANK                 = 2,             // スコア２倍ランク以内
        TOP_BEHIND_DOUBLE_SCORE    = 3,             // 1-2位の構成員
    }

    public int                          object_control_id   ;    //設置物管理ID
    /// <summary>
    /// Raw CONTROL_MENU_TYPE value. The fields below are filled only for the matching types and
    /// stay 0 otherwise.
    /// </summary>
    public byte                         type                ;   //効果種別           
    public bool                         enable_obelisk      ;   //効果有効：塔       
    public bool                         enable_gatedef      ;   //効果有効：門       
    public bool                         enable_core         ;   //効果有効：核       
    /// <summary>
    /// Three tiers, filled only for ADD_MHP rows.
    /// </summary>
    public AddStatusInfo[]              add_info            ;   //最大にする最大最大量
    public int                          charge_min          ;   //最小チャージ量     
    public int                          charge_max          ;   //最大チャージ量     
    public int                          charge_interval     ;   //付与間隔           
    /// <summary>
    /// Shared by the SP_SUMMON levels and by CREATE_WEAPON, where it holds the crystal cost.
    /// </summary>
    public int                          summon_need_cost    ;   //必要コスト         
    public int                          summon_rule         ;   //特殊付与ルール
    public int                          summon_rule_option  ;   //特殊ルールのオプション
    public int                          add_defmdef_need_cost   ; // >防御・防御魔力加算の必要コスト
    public int                          add_defmdef_occupy_time ; // >防御・防御魔力加算の占領所要時間
    public int                          add_defmdef_num         ; // >防御・防御魔力加算の適用量
    public int                          createWeaponID			;	// 性能向上武器ID
    public int                          createWeaponObjID		;	// 性能向上武器設置対象ID
    
    /// <summary>
    /// Also the key for the localized name and explanation lookups, separate from
    /// object_control_id.
    /// </summary>
    public int                          id                  ;    // 管理ID
    public string                       skill_name          ;    // 基礎術名称
    public string                       skill_explain       ;    // 基礎術説明
    public string                       icon_name           ;    // アイコンファイル名称

    // use作業用
    WvWControlHealInfo healInfo = null;

    // 移動先記録用
    private int wvw_move_id = 0;

	//! コンストラクタ
	public WvWControlObjectMenuElement()
	{
		// Holds three tiers, each allocated here so that ADD_MHP parsing can write into
		// add_info[0] to add_info[2] and ToString can print all three without null checks.
		add_info = new AddStatusInfo[3];
		for (int i = 0; i < add_info.Length; ++i)
		{
			add_info[i] = new AddStatusInfo();
		}

		skill_name   = string.Empty;
		skill_explain   = string.Empty;
		icon_name   = string.Empty;
	}

    // ==================================================
    // 変数編集
    public WvWControlHealInfo HealInfo 
    {
        get 
        {
            return healInfo;
        }

        set
        {
            healInfo = value;
        }
    }

	/// <summary>
	/// Set only for MOVE rows; it is 0 otherwise.
	/// </summary>
	public int WvWMoveId
	{
		get
		{
			return wvw_move_id;
		}

		set
		{
			wvw_move_id = value;
		}
	}
    // ==================================================
    /// <summary>メニュー前に使用できるかを問わず回復設置物の効果であるか判定する</summary>
    /// <returns>回復効果の場合true</returns>
	public bool isHealMenu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.HEAL; } }
    /// <summary>メニュー前に使用できるかを問わずHP加算の設置物の効果であるか判定する</summary>
    /// <returns>HP加算効果の場合true</returns>
	public bool isAddMHPMenu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP; } }
    /// <summary>メニュー前に使用できるかを問わずチャージ施設の効果であるか判定する</summary>
    /// <returns>チャージ効果の場合true</returns>
	public bool isChargeMenu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE; } }
    /// <summary>メニュー前に使用できるかを問わず通常占領施設の効果であるか判定する</summary>
    /// <returns>通常占領効果の場合true</returns>
	public bool isPassMenu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.PASS; } }
    /// <summary>メニュー前に使用できるかを問わず移送施設の効果であるか判定する</summary>
    /// <returns>移送効果の場合true</returns>
	public bool isTransportMenu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.TRANSPORT; } }
    /// <summary>メニュー前に使用できるかを問わず特殊付与施設（LV1）の効果であるか判定する</summary>
    /// <returns>特殊付与（LV1）効果の場合true</returns>
	public bool isSpSummonLv1Menu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1; } }
    /// <summary>メニュー前に使用できるかを問わず特殊付与施設（LV2）の効果であるか判定する</summary>
    /// <returns>特殊付与（LV2）効果の場合true</returns>
	public bool isSpSummonLv2Menu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2; } }
    /// <summary>メニュー前に使用できるかを問わず特殊付与施設（LV3）の効果であるか判定する</summary>
    /// <returns>特殊付与（LV3）効果の場合true</returns>
	public bool isSpSummonLv3Menu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3; } }
    /// <summary>メニュー前に使用できるかを問わず防御力・防御魔力増加施設（LV1）の効果であるか判定する</summary>
    /// <returns>防御力・防御魔力増加（LV1）効果の場合true</returns>
	public bool isAddDefMdefLv1Menu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1; } }
    /// <summary>メニュー前に使用できるかを問わず防御力・防御魔力増加施設（LV2）の効果であるか判定する</summary>
    /// <returns>防御力・防御魔力増加（LV2）効果の場合true</returns>
	public bool isAddDefMdefLv2Menu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2; } }
    /// <summary>メニュー前に使用できるかを問わず防御力・防御魔力増加施設（LV3）の効果であるか判定する</summary>
    /// <returns>防御力・防御魔力増加（LV3）効果の場合true</returns>
	public bool isAddDefMdefLv3Menu { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3; } }
	/// <summary>
	/// Like the other isXxx properties, this compares the raw type byte with the enum value.
	/// </summary>
	public bool isMove { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE; } }
	public bool isCreateWeapon { get { return type == (byte)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CREATE_WEAPON; } }


    /// <summary>
    /// Casts type and summon_rule to their enums so their names print; values outside the enums
    /// print as numbers. id, the name strings, HealInfo, WvWMoveId and the weapon IDs are not part
    /// of the text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("object_control_id:{0} type:{1} enable_obelisk:{2} enable_gatedef:{3} enable_core:{4}\nadd_info[0]:({5}) [1]:({6}) [2]:({7})\ncharge_min:{8} charge_max:{9} charge_interval:{10}\nsummon_need_cost:{11} summon_rule:{12} summon_rule_option:{13}\nadd_defmdef_need_cost:{14} add_defmdef_occupy_time:{15} add_defmdef_num:{16}\n",
object_control_id, (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)type, enable_obelisk, enable_gatedef, enable_core,
add_info[0].ToString(), add_info[1].ToString(), add_info[2].ToString(),
charge_min, charge_max, charge_interval,
summon_need_cost, (WvWControlObjectMenuElement.SPECIAL_SUMMON_RULE)summon_rule, summon_rule_option,
add_defmdef_need_cost, add_defmdef_occupy_time, add_defmdef_num
);
    }
}
