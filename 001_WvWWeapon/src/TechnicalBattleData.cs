/*
 * Builds a dictionary of technical battle entries keyed by id through DataDicAbstract, which takes
 * the key reader, element reader and key getter defined here. ReadElement reads fields in a fixed
 * order. Dates come first as "yyyy/MM/dd" strings with open defaults, and a later pair of
 * "yyyy/MM/dd HH:mm:ss" strings replaces them when not empty. A trailing campaign id is read only
 * if data remains, and a combat power limit only from version 16 on. Outside Japanese, the name
 * and description are replaced from StringTable when a translation exists. The lookup methods
 * filter entries by locale permission, course, type and a half-open date window.
 */
using Torrelix;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class TechnicalBattleData : DataDicAbstract<int, TechnicalBattleElement>
{
	public TechnicalBattleData() : base() {}

    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    /// <summary>
    /// KeyGet uses the element's own id, while ReadKey consumes a separate leading int from the
    /// stream.
    /// </summary>
    int KeyGet(TechnicalBattleElement element) { return element.id; }

    int ReadKey(BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    TechnicalBattleElement ReadElement(BinaryStreamReader reader)
    {
        TechnicalBattleElement element = new TechnicalBattleElement();

        element.id                       = reader.ReadInt();           // ID
        element.name                     = reader.ReadShortString();   // 技巧名
        // The existing comments list only values 0 to 2 for course and 0 to 3 for type; the enums
        // below also define Guild and Quick.
        element.course                   = reader.ReadByte();          // 0: 無し 1: シングルコース 2: マルチコース
        element.type                     = reader.ReadByte();          // 0: 無し 1: RUSH 2: BOSSRUSH 3: FREEWAY
        element.cost_dp                  = reader.ReadShort();         // BP
        element.disp_dungeon_id          = reader.ReadInt();           // ダンジョンID
        element.limit_time               = reader.ReadInt();           // 時間制限
        element.map_no                   = reader.ReadInt();           // マップ番号
        element.reward_judge             = reader.ReadInt();           // 報酬判定
        element.exp                      = reader.ReadInt();           // 報酬、経験値
        element.job_exp                  = reader.ReadInt();           // 報酬、技巧値
        element.money                    = reader.ReadInt();           // 報酬、お金
        element.lv_limit                 = reader.ReadInt();           // レベル制限
        element.death_penalty            = reader.ReadInt();           // 失敗時のペナルティ
        element.start_date               = new DateTime(1, 1, 1);      // 技巧開始時間
        element.end_date                 = new DateTime(9999, 1, 1);   // 技巧終了時間
        string date_str                  = string.Empty;
        date_str                         = reader.ReadShortString();
        // The first date pair is date-only. An empty string keeps the default, so start becomes
        // year 1 and end becomes 9999-01-01, which leaves the window open.
        element.start_date               = conv_stringDate(date_str, 1, 1, 1);
        date_str                         = reader.ReadShortString();
        element.end_date                 = conv_stringDate(date_str, 9999, 1, 1);
        element.limit_reincarnation_count_min = reader.ReadInt();      // 制限転生回数
        element.permitLangCSV            = reader.ReadShortString();   // 許可言語
        element.key_Item                 = reader.ReadInt();           // 必要アイテム
        // The raw byte is cast to ConsumeType: 0 is CREATOR and 1 is ALL.
        element.consumeType              = (TechnicalBattleElement.ConsumeType)reader.ReadByte();
        element.supposition_inspection   = reader.ReadShortString();   // 推奨戦力
        date_str                         = reader.ReadShortString();
        // A non-empty second start string overrides the date-only value. If it fails to parse,
        // start falls back to year 1.
        if (date_str != string.Empty)
        {
            if (!TryParseDateTimeExact(date_str, out element.start_date))
            {
                element.start_date = new DateTime(1, 1, 1, 0, 0, 0);
            }
        }
        date_str                         = reader.ReadShortString();
        // If the second end string fails to parse, end becomes year 1. isEnableDate then returns
        // false for every time, because now can never be earlier than that.
        if (date_str != string.Empty)
        {
            if (!TryParseDateTimeExact(date_str, out element.end_date))
            {
                element.end_date = new DateTime(1, 1, 1, 0, 0, 0);
            }
        }
        element.shop_no                  = reader.ReadInt();
        element.participationNum         = reader.ReadByte();	// 参加人数
        element.description              = reader.ReadShortString();   // 説明
        // Rows without this trailing field keep campaignId at 0.
        if (!reader.endOfStream)
        {
            element.campaignId = reader.ReadInt();
        }

        // ver16追加
        if (version >= 16)
        {
            // A zero or negative limit becomes 1. Tables older than version 16 leave the field at
            // 0.
            element.combatPowerLimit = reader.ReadInt();
            if (element.combatPowerLimit <= 0)
                element.combatPowerLimit = 1;
        }

        //多言語対応 ここから
        if (StringTable.languageType != LanguageType.Japanese)
        {
            string inputWord;
            // Keys are built as "TechnicalBattle" + id + "_1" for the name and "_2" for the
            // description; id 12 gives "TechnicalBattle12_1".
            if (StringTable.XlsDataDictionary.TryGetValue("TechnicalBattle" + element.id + "_1", out inputWord))
            { //タイトル
                element.name = inputWord;
            }
            if (StringTable.XlsDataDictionary.TryGetValue("TechnicalBattle" + element.id + "_2", out inputWord))
            { //説明
                element.description = inputWord;
            }	
        }
        //多言語対応 ここまで


        return element;
    }


	/// <summary>
	/// Plain key lookup with no date or locale check.
	/// </summary>
	public TechnicalBattleElement find(int in_id)
	{
		return FindInternal(in_id);
	}

    /// <summary>
    /// Searches by predicate rather than by key, so the date window and locale permission are
    /// checked as well.
    /// </summary>
    public TechnicalBattleElement find( int in_id, DateTime nowTime )
    {
        return FindInternal( check => check.id == in_id && this.isEnableDate( check, nowTime ) && check.isPermitLocale );
    }

    public List<TechnicalBattleElement> GetList( TechnicalBattleElement.Course course, TechnicalBattleElement.Type type, DateTime nowTime )
    {
        return FindAllInternal( check =>
        {
            return check.isPermitLocale
                && check.course == (byte)course && check.type == (byte)type
                && this.isEnableDate( check, nowTime );
        } );
    }

    /// <summary>
    /// Same filter as GetList, except the date test is isWithinThisWeek, which also admits entries
    /// that have already ended.
    /// </summary>
    public List<TechnicalBattleElement> GetListForThisWeekRanking(TechnicalBattleElement.Course course, TechnicalBattleElement.Type type, DateTime nowTime)
    {
        return FindAllInternal(check =>
        {
            return check.isPermitLocale
                && check.course == (byte)course && check.type == (byte)type
                && this.isWithinThisWeek(check, nowTime);
        });
    }

    public List<TechnicalBattleElement> FindAll(DateTime nowTime)
    {
        return FindAllInternal(check =>
        {
            return check.isPermitLocale
                && this.isEnableDate(check, nowTime);
        });
    }

    /// <summary>
    /// Needs the exact pattern with a 24-hour time under the invariant culture, for example
    /// "2015/07/06 18:30:00"; anything else returns false.
    /// </summary>
    static bool TryParseDateTimeExact(string s, out DateTime result)
    {
        return DateTime.TryParseExact(s, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
    }

    /// <summary>
    /// Splits on '/' and fills each missing or empty part with its default. "2016/3" gives March 1,
    /// 2016, and "2016//5" with defaults 1,1,1 gives January 5, 2016. A non-numeric part makes
    /// int.Parse throw, and an impossible date makes the constructor throw.
    /// </summary>
    DateTime conv_stringDate(string _date_str, int _def_yy, int _def_mm, int _def_dd)
    {
        DateTime date = new DateTime(_def_yy, _def_mm, _def_dd);
        if (_date_str != string.Empty)
        {
            var split = _date_str.Split('/');
            int yy = (split.Length > 0 && split[0] != string.Empty) ? int.Parse(split[0]) : _def_yy;
            int mm = (split.Length > 1 && split[1] != string.Empty) ? int.Parse(split[1]) : _def_mm;
            int dd = (split.Length > 2 && split[2] != string.Empty) ? int.Parse(split[2]) : _def_dd;

            date = new DateTime(yy, mm, dd);
        }

        return date;
    }

    bool isEnableDate(TechnicalBattleElement _ele, DateTime now)
    {
        // The window is half-open: start is inclusive and end is exclusive.
        return now >= _ele.start_date && now < _ele.end_date;
    }

    /// <summary>
    /// Returns true if the entry is open now. Otherwise it returns true if the entry has already
    /// started and either started on or after this week's Sunday midnight or ends after it. For
    /// example, on Wednesday at 10:00 an entry that ran from Monday to Tuesday counts, but one that
    /// ended the previous Saturday does not.
    /// </summary>
    bool isWithinThisWeek(TechnicalBattleElement _ele, DateTime now)
    {
        // 開催期間内
        if (isEnableDate(_ele, now)) return true;

        // 来週からの開催開始を許容するか
        var now_date_0_clock = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
        // DayOfWeek counts Sunday as 0, so Wednesday subtracts 3 days, and on a Sunday the result
        // is that day's midnight.
        var thisSunday_0_clock = now_date_0_clock - TimeSpan.FromDays((int)now.DayOfWeek);
        if ((now >= _ele.start_date && _ele.start_date >= thisSunday_0_clock) ||
            (now >= _ele.start_date && thisSunday_0_clock < _ele.end_date))
            return true;

        return false;
    }
}

/// <summary>
/// One technical battle row. The course and type fields stay raw bytes and are compared with the
/// enums below through casts.
/// </summary>
[DebuggerDisplay("Id = {id}, Name = {name}")]
public class TechnicalBattleElement
{
    /// <summary>
    /// The values are compared with the course byte, so their order must match the stored numbers:
    /// NONE 0, Single 1, Multi 2, Guild 3.
    /// </summary>
    public enum Course : byte
    {
        NONE,
        Single,
        Multi,	// 版権マルチ
        Guild,	// ギルド
        ELE_MAX
    }

    /// <summary>
    /// Compared with the type byte in the same way: Rush 1, BossRush 2, FreeWay 3, Quick 4.
    /// </summary>
    public enum Type : byte
    {
          NONE
        , Rush				// ボス以外のモンスターを制限された時間の中で何体倒せるかのプレイ
        , BossRush			// ボスのみを制限された時間の中で何体倒せるかのプレイ
        , FreeWay			// 制限時間なしでダンジョンの踏破を目指すプレイ
        , Quick				// コースとして選択できないダミー。途中経過の割合が特定のパターンの時のみ支援IDを取得できる処理の為の足場
        , ELE_MAX
    }

    public enum ConsumeType : byte
    {
          CREATOR	// パスワード作成者
        , ALL		// 全員
    }

    public int		        id;					            // ID
    public string 	        name;				            // 技巧名
    public byte		        course;				            // 0: 無し 1: シングルコース 2: マルチコース
    public byte		        type;				            // 0: 無し 1: RUSH 2: BOSSRUSH 3: FREEWAY
    public short	        cost_dp;			            // BP
    public int              disp_dungeon_id;                // クエスト選択画面に表示するダンジョンID
    public int		        limit_time;			            // 時間制限、ヒット数
    public int		        map_no;				            // マップ番号
    public int              reward_judge;                   // 報酬判定。倒したモンスター数、踏破系はなし
    public int		        exp;				            // 報酬、経験値
    public int		        job_exp;			            // 報酬、技巧値
    public int		        money;				            // 報酬、お金
    public int		        lv_limit;			            // レベル制限
    public int		        death_penalty;		            // 失敗時のペナルティ
    public DateTime         start_date;						// 技巧開始時間
    public DateTime			end_date;						// 技巧終了時間
    public int		        limit_reincarnation_count_min;	// 制限転生回数
    public string		    permitLangCSV;					// 許可言語ID
    public int				key_Item;						//必要アイテムが必要。
    public ConsumeType      consumeType;					//アイテム消費者タイプ
    public string		    supposition_inspection;		    // 推奨戦力
    public int              shop_no;
    public byte				participationNum;				//参加人数
    public string           description;                    // 説明
    /// <summary>
    /// Stays 0 when the stream ended before this field.
    /// </summary>
    public int              campaignId;                     // 実施機関強制参照ID
    /// <summary>
    /// Stays 0 for tables older than version 16; otherwise it is at least 1.
    /// </summary>
    public int              combatPowerLimit;               // バディダンジョン戦闘力制限値
    public bool             isRushType         { get { return type == (byte)Type.Rush; } }
    public bool             isBossRushType     { get { return type == (byte)Type.BossRush; } }
    public bool             isFreeWayType      { get { return type == (byte)Type.FreeWay; } }
    public bool             isQuickType        { get { return type == (byte)Type.Quick; } }
    public bool             isSingleCourse     { get { return course == (byte)Course.Single; } }
    public bool             isMultiCourse      { get { return course == (byte)Course.Multi; } }
    public bool             isGuildCourse      { get { return course == (byte)Course.Guild; } }
    public bool             isSingleRush       { get { return this.isRushType && this.isSingleCourse; } }
    public bool             isMultiRush        { get { return this.isRushType && this.isMultiCourse; } }
    public bool             isSingleBossRush   { get { return this.isBossRushType && this.isSingleCourse; } }
    public bool             isMultiBossRush    { get { return this.isBossRushType && this.isMultiCourse; } }
    public bool             isSingleQuick      { get { return this.isQuickType && this.isSingleCourse; } }
    public bool             isMultiQuick       { get { return this.isQuickType && this.isMultiCourse; } }
    /// <summary>
    /// Re-evaluated on every access by passing permitLangCSV to CommonUtilBase.CheckPermitLocale.
    /// </summary>
    public bool             isPermitLocale     { get { return CommonUtilBase.CheckPermitLocale( this.permitLangCSV ); } }	// 言語判定許可

    /// <summary>
    /// Only name and the reincarnation minimum are set here; other strings stay null until
    /// ReadElement fills them.
    /// </summary>
    public TechnicalBattleElement()
	{
		name 								= string.Empty;
		limit_reincarnation_count_min		= 0;
	}
}
