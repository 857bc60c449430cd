/*
 * Holds one defense-battle record as read by DefenseData and exposes its limits with defaults
 * applied. The constructor sets the same fallback values the loader uses, so a record from an
 * older file version keeps 0 power limits and null BGM names. The limit properties turn
 * non-positive stored values into usable bounds. AddUniqueBgmNamesToList gathers the record's
 * extra music names that differ from a field's own track.
 */
using System;
using System.Collections.Generic;

/**
 * 防衛戦データ情報
 */
[System.Diagnostics.DebuggerDisplay("Id = {id}, Name = {name}")]
public class DefenseElement {
	///////////////////////////////////////////////////////////
	// 定数.
	///////////////////////////////////////////////////////////
	// カテゴリ
	public enum Category : byte {
		/// <summary>
		/// ToString casts the category byte to this enum; a byte outside 0 to 3 prints as its
		/// number.
		/// </summary>
		INVALID = 0,
		SCALE_SMALL,
		SCALE_MIDDLE, 
		SCALE_LARGE
	}

	// 消費タイプ
	public enum ConsumeType : byte {
		CREATOR = 0,	// 作成したプレイヤーのみ
		ALL				// 全員
	}

	///////////////////////////////////////////////////////////
	// 変数.
	///////////////////////////////////////////////////////////
	public int id;
	public string name;
	public string description;
	public byte category;
	public int join_num;
	public int limit_time_sec;
	public int field_no;
	public int shop_no;
	public int limit_lv_min;
	public int limit_lv_max;
	public int limit_reincarnation_min;
	public int limit_reincarnation_max;
	public int key_item;
	public ConsumeType consume_type;
	public DateTime start_date;
	public DateTime end_date;
	public string permitLangCSV;
	public string preBgmName;
	public string fightBgmName;
	public string winBgmName;
	public string loseBgmName;
	public int limit_power_min;
	public int limit_power_max;
	
	/**
	 * [コンストラクタ]
	 */
	public DefenseElement(){
		id = 0;
		name = string.Empty;
		description = string.Empty;
		category = 0;
		join_num = 0;
		limit_time_sec = 0;
		field_no = 0;
		shop_no = 0;
		limit_lv_min = 0;
		limit_lv_max = 0;
		limit_reincarnation_min = 0;
		limit_reincarnation_max = 0;
		key_item = 0;
		consume_type = ConsumeType.CREATOR;
		start_date = new DateTime(1, 1, 1, 0, 0, 0);
		end_date = new DateTime(9999, 1, 1, 0, 0, 0);
		permitLangCSV = string.Empty;
		preBgmName = null;
		fightBgmName = null;
		winBgmName = null;
		loseBgmName = null;
		limit_power_min = 0;
		limit_power_max = 0;
	}

	/**
	 * 配信言語が許可されているか
	 */
	public bool isPermitLocale {
		get {
			// The result comes from CommonUtilBase.CheckPermitLocale applied to permitLangCSV as
			// read from the file.
			return CommonUtilBase.CheckPermitLocale(permitLangCSV);
		}
	}

	/**
	 * レベル制限下限値
	 */
	public int LimitLevelMin {
		get {
			// Unlike the other limits, the minimum level is returned as stored, so 0 stays 0.
			return limit_lv_min;
		}
	}

	/**
	 * レベル制限上限値
	 */
	public int LimitLevelMax {
		get {
			// A stored 0 or negative maximum is replaced by
			// ReincarnationUtilBase.GetMaxLevelFromReinCountMax().
			if( limit_lv_max <= 0 ) {
				return ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
			}
			return limit_lv_max;
		}
	}

	/**
	 * 戦力制限下限値
	 */
	public int LimitPowerMin {
		get {
			// Values of 0 or less become 1 here and 999999 in LimitPowerMax, e.g. a record from a
			// pre-version-3 file, with both stored as 0, spans 1 to 999999.
			if( limit_power_min <= 0 ) {
				return 1;
			}
			return limit_power_min;
		}
	}

	/**
	 * 戦力制限上限値
	 */
	public int LimitPowerMax {
		get {
			if( limit_power_max <= 0 ) {
				return 999999;
			}
			return limit_power_max;
		}
	}

	/// <summary>
	/// Adds the four BGM names in the order pre, fight, win, lose. It skips names that are null or
	/// empty, equal to fieldElement.bgm_name, or already in list. list is changed in place and may
	/// already hold entries; fieldElement is read only for non-empty names.
	/// </summary>
	public void AddUniqueBgmNamesToList( List<string> list, FieldElement fieldElement ) {
		// 出撃前
		if( string.IsNullOrEmpty(preBgmName) == false && 
			preBgmName != fieldElement.bgm_name &&
			list.Contains(preBgmName) == false ) {
			list.Add( preBgmName );
		}

		// 戦闘開始
		if( string.IsNullOrEmpty(fightBgmName) == false && 
			fightBgmName != fieldElement.bgm_name &&
			list.Contains(fightBgmName) == false ) {
			list.Add( fightBgmName );
		}

		// 勝利
		if( string.IsNullOrEmpty(winBgmName) == false && 
			winBgmName != fieldElement.bgm_name &&
			list.Contains(winBgmName) == false ) {
			list.Add( winBgmName );
		}

		// 敗北
		if( string.IsNullOrEmpty(loseBgmName) == false && 
			loseBgmName != fieldElement.bgm_name &&
			list.Contains(loseBgmName) == false ) {
			list.Add( loseBgmName );
		}
	}

	/**
	 * 文字列表現で返却.
	 */
	public override string ToString(){
		// category prints through the Category enum and consume_type by its enum name; the result
		// ends with a newline.
		string strWork = string.Empty;
		strWork += string.Format("id:{0} name:{1} description:{2} category:{3} join_num:{4} limit_time_sec:{5} field_no:{6} shop_no:{7} lv:{8}-{9} reinCnt:{10}-{11} key_item:{12} consume_type:{13} date:{14}-{15} lang:{16}" +
								 "preBgmName:{17} fightBgmName:{18} winBgmName:{19} loseBgmName:{20} limit_power_min:{21} limit_power_max:{22}\n",
								 id, name, description, (Category)this.category, join_num, limit_time_sec, field_no, shop_no, limit_lv_min, limit_lv_max, limit_reincarnation_min, limit_reincarnation_max, key_item, consume_type, start_date, end_date, permitLangCSV, preBgmName, fightBgmName, winBgmName, loseBgmName, limit_power_min, limit_power_max);
		return strWork;
	}
}
