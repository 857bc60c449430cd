/*
 * Loads field rows from versioned binary data into a dictionary keyed by field_no, using
 * DataDicAbstract.Create with ReadKey, ReadElement and KeyGet as callbacks. ReadElement skips
 * unused string columns and reads later columns only when the data version is high enough;
 * otherwise it leaves fixed defaults. For languages other than Japanese it replaces the field name
 * with a localized one. Instance returns the shared copy held in GlobalResources, and
 * GetEnumerator reads every row before enumerating. FieldVsRuleExtensions sorts versus rules into
 * GvG, battle royale, subjugation and ranking groups.
 */
using Torrelix;
/// <summary>
/// フィールド関連のデータです
/// </summary>
public class FieldData : DataDicAbstract<int, FieldElement>
{
    public static FieldData Instance()
    {
        return GlobalResources.GLOBAL_RESOURCES.fieldData;
    }

    /// <summary>
    /// フィールド番号とフィールドの組を順に返す (全行を読んでから)
    /// </summary>
    public System.Collections.Generic.Dictionary<int, FieldElement>.Enumerator GetEnumerator()
    {
        // ReadAllElement runs first so elementDictionary holds every row, not just the ones
        // already looked up, when enumeration starts.
        ReadAllElement();
        return elementDictionary.GetEnumerator();
    }

    public override bool Create(byte[] bytes)
    {
        return Create(bytes,
            this.ReadKey,
            this.ReadElement,
            this.KeyGet
        );
    }

    private int KeyGet(FieldElement element)
    {
        return element.field_no;
    }

    private int ReadKey(BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    private FieldElement ReadElement(BinaryStreamReader reader)
    {
        FieldElement data = new FieldElement();
        data.field_no = reader.ReadInt();
        // Skipped strings still consume their bytes. These three and the two below keep the later
        // columns aligned.
        reader.SkipShortString();
        reader.SkipShortString();
        reader.SkipShortString();
        data.field_jname = reader.ReadShortString();
        reader.SkipShortString();
        reader.SkipShortString();
        data.landscape = reader.ReadShortString();
        data.bgm_name = reader.ReadShortString();
        data.field_rule = (FieldVsRule)reader.ReadShort();
        data.field_type = (FieldType)reader.ReadByte();
        data.capacity = reader.ReadShort();
        data.hightMap = reader.ReadShortString();
        data.add_attr = reader.ReadShortString();
        // Any nonzero byte means two floors.
        data.is_dual_floor = (0 == reader.ReadByte()) ? false : true;
        data.userraid_start = reader.ReadBool();
        data.is_hide_minimap = reader.ReadBool();
        //データversionに合わせて追加
        if (this.version >= 7)
        {
            // The death penalty is on when the byte is 0, while revive needs exactly 1. For data
            // below version 7, both stay false.
            data.is_death_Penalty = (reader.ReadByte() == 0);
            data.is_revive = (reader.ReadByte() == 1);
        }
        // Heal item use and the bar display default to true. Only data of version 8 and 9
        // respectively overwrites them.
        data.heal_item_use = true;
        if (this.version >= 8)
        {
            data.heal_item_use = reader.ReadBool();
        }
        data.disp_bar_info = true;              // デフォルトはtrue(仕様)
        if (this.version >= 9)
        {
            data.disp_bar_info = reader.ReadBool();
        }
        if (this.version >= 10)
        {
            // For data below version 10, fixedShortcutNo stays 0.
            data.fixedShortcutNo = reader.ReadInt();
        }
        // Versions 11 to 13 add a byte, a short and two strings. They are read only to keep the
        // stream position and are not stored.
        if (this.version >= 11)
        {
            reader.ReadByte();
        }
        if (this.version >= 12)
        {
            reader.ReadShort();
        }
        if (this.version >= 13)
        {
            reader.ReadShortString();
            reader.ReadShortString();
        }
        if (this.version >= 14)
        {
            // Data below version 14 leaves this false.
            data.auto_hunt_available = reader.ReadBool();   // 自動ハント可能フラグ
        }


        //言語別の名称に差し替え
        string lang;
        // The key prefix here is the fixed "Fields" rather than a name taken from the class. Field
        // 100 looks up "Fields100_1".
        if (StringTable.languageType != LanguageType.Japanese
            && StringTable.XlsDataDictionary.TryGetValue("Fields" + data.field_no + "_" + "1", out lang))
        {
            data.field_jname = lang;
        }

        return data;
    }

    public FieldElement find(int field_no)
    {
        return this.FindInternal(field_no);
    }

    /// <summary>
    /// 指定したフィールドは国際鯖、国内鯖共通の特殊マップか
    /// </summary>
    /// <param name="field_no"></param>
    /// <returns></returns>
    public bool IsInternationalSpecialMap(int field_no)
    {
        // An unknown field number gives false.
        FieldElement e = find(field_no);
        if (e != null)
        {
            return e.is_international_special_map;
        }
        return false;
    }
}
/// <summary>
/// フィールドルール拡張
/// </summary>
public static class FieldVsRuleExtensions
{
    public static bool IsGvG(this FieldVsRule _rule)
    {
        // Each method tests membership in a fixed set of rules. GvGRanking appears in two sets, so
        // it counts as both GvG and ranking.
        return _rule == FieldVsRule.GvG ||
            _rule == FieldVsRule.YukiGassenGuild ||
            _rule == FieldVsRule.GvGRanking;
    }
    public static bool IsBattleRoyale(this FieldVsRule _rule)
    {
        return _rule == FieldVsRule.BattleRoyal ||
            _rule == FieldVsRule.DamagePointFree ||
            _rule == FieldVsRule.YukiGassenFree;
    }
    public static bool IsSubjugation(this FieldVsRule _rule)
    {
        return _rule == FieldVsRule.Subjugation ||
            _rule == FieldVsRule.Hunt ||
            _rule == FieldVsRule.YukiGassenSubjugation;
    }
    public static bool IsRankingRule(this FieldVsRule _rule)
    {
        return _rule == FieldVsRule.DeathmatchRanking ||
            _rule == FieldVsRule.GvGRanking;
    }
}
