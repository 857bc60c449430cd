/*
 * Builds display text for item parameters and keeps 64-bit numbers in PlayerPrefs as two ints. The
 * weapon builders widen the raw minimum and maximum attack by a weapon type's percentage
 * adjustments and add a per-upgrade bonus. The cloth builders show the two defense values, and
 * GetAllParamText lists every nonzero attack, defense and stat adjustment in a fixed order. Most
 * builders append one "label value" line per stat followed by NEW_LINE, while the level-based
 * cloth overload separates entries with ★. SetLong, GetLong and DeleteLongKey share the "i" and
 * "u" key prefixes, so a value written by SetLong is read back only through GetLong.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 共通処理用クラス
/// </summary>
public partial class CommonUtil : CommonApiBase
{
    /// <summary>
    /// 武器情報からのパラメータ文字列生成
    /// </summary>
    /// <param name="packet">クエスト武器パケットレスポンス</param>
    /// <param name="ele">ItemElement</param>
    /// <returns>生成されたパラメータ文字列</returns>
    public static string GetWeaponParamText(ItemInfoWeaponResponsePacket packet, ItemElement ele ,WeaponTypeElement type=null)
    {
        string text = string.Empty;

        // 計算用変数初期化
        int minATK = 0;
        int maxATK = 0;
        int rangeATK = 0;
        int upPhysicUpVal = 0;
        int minMATK = 0;
        int maxMATK = 0;
        int rangeMATK = 0;
        int upMagicUpVal = 0;

        // 物理攻撃計算
        minATK = (ele != null) ? ele.minATK : packet.inMinATK;
        // Values come from ele when it is present and from packet otherwise, so passing both as
        // null throws here.
        maxATK = (ele != null) ? ele.maxATK : packet.inMaxATK;

        // 物理攻撃
        if (maxATK != 0)
        {
            // The weak weapon type is the fallback only when neither a packet nor a type was
            // given; with a packet and no type, the raw attack values are shown unadjusted.
            if (packet == null && type == null)
            {
                type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(ItemDescription.WEP_TYPE_WEAK);
            }

            if (type != null)
            {
                // Both adjustments use this range taken before either bound moves, and the int
                // cast truncates toward zero: min 10, max 30, range 20, minATKAdj 50, maxATKAdj 25
                // gives 20～35.
                rangeATK = maxATK - minATK;

                // 物理攻撃最小計算
                minATK += (int)((rangeATK) * (type.minATKAdj / 100.0));
                // 物理攻撃最大計算
                maxATK += (int)((rangeATK) * (type.maxATKAdj / 100.0));

                // 物理攻撃強化数値
                if (packet != null && ele != null)
                {
                    // パケットの強化回数から強化物理加算値を取得
                    upPhysicUpVal = ele.upgPhysicUpVal * (packet.inUpgradeCount - 1);
                    // An upgrade count of 1 adds nothing, and a count of 3 with upgPhysicUpVal 4
                    // adds 8 to both bounds, after the type adjustment so the bonus is not scaled.
                    minATK += upPhysicUpVal;
                    maxATK += upPhysicUpVal;
                }
            }

            // Physical attack is appended before magic attack, in the form "label min～max" plus a
            // line break.
            text = string.Format("{0}{1}{2}～{3}{4}", text, StringTable.GetString(StringTable.TableData.PHYSIC_ATK), minATK, maxATK, GameConstants.NEW_LINE);
        }

        // 魔法攻撃計算
        minMATK = (ele != null) ? ele.minMATK : packet.inMinMATK;
        maxMATK = (ele != null) ? ele.maxMATK : packet.inMaxMATK;

        // 魔法攻撃
        if (maxMATK != 0)
        {
            // type may already hold the fallback set in the physical branch, so this lookup runs
            // only when physical attack was zero.
            if (packet == null && type == null)
            {
                type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(ItemDescription.WEP_TYPE_WEAK);
            }

            if (type != null)
            {
                rangeMATK = maxMATK - minMATK;

                // 魔法攻撃最小計算
                minMATK += (int)((rangeMATK) * (type.minMATKAdj / 100.0));
                // 魔法攻撃最大計算
                maxMATK += (int)((rangeMATK) * (type.maxMATKAdj / 100.0));

                // 魔法攻撃強化数値
                if (packet != null && ele != null)
                {
                    // パケットの強化回数から強化魔法加算値を取得
                    upMagicUpVal = ele.upgMagicUpVal * (packet.inUpgradeCount - 1);
                    minMATK += upMagicUpVal;
                    maxMATK += upMagicUpVal;
                }
            }

            text = string.Format("{0}{1}{2}～{3}{4}", text, StringTable.GetString(StringTable.TableData.MAGIC_ATK), minMATK, maxMATK, GameConstants.NEW_LINE);
        }

        return text;
    }
    /// <summary>
    /// 武器情報からのパラメータ文字列生成
    /// </summary>
    /// <param name="Item">item data</param>
    /// <param name="Level">lev</param>
    /// <returns>生成されたパラメータ文字列</returns>
    public static string GetWeaponParamText(ItemElement Item, int Level,WeaponTypeElement type)
    {
        // Unlike the packet overload, nothing falls back here, so type must be non-null whenever
        // either maximum attack is nonzero, and Level 1 means no upgrade bonus.
        string text = string.Empty;

        // 計算用変数初期化
        int minATK = 0;
        int maxATK = 0;
        int rangeATK = 0;
        int upPhysicUpVal = 0;
        int minMATK = 0;
        int maxMATK = 0;
        int rangeMATK = 0;
        int upMagicUpVal = 0;

        // 物理攻撃
        if (Item.maxATK != 0)
        {
            // 物理攻撃計算
            maxATK = Item.maxATK;
            minATK = Item.minATK;
            // Same widening as the packet overload: min 10, max 30, minATKAdj 50, maxATKAdj 25
            // gives 20 and 35 before the level bonus.
            rangeATK = maxATK - minATK;

            // 物理攻撃最小計算
            minATK += (int)((rangeATK) * (type.minATKAdj / 100.0));
            // 物理攻撃最大計算
            maxATK += (int)((rangeATK) * (type.maxATKAdj / 100.0));

            // 物理攻撃強化数値
            // レベルから強化物理加算値を取得
            upPhysicUpVal = Item.upgPhysicUpVal * (Level - 1);

            // Level 3 with upgPhysicUpVal 4 adds 8 to both bounds, so 20～35 becomes 28～43.
            maxATK += upPhysicUpVal;
            minATK += upPhysicUpVal;

            text = string.Format("{0}{1}{2}～{3}{4}", text, StringTable.GetString(StringTable.TableData.PHYSIC_ATK), minATK, maxATK, GameConstants.NEW_LINE);
        }

        // 魔法攻撃
        if (Item.maxMATK != 0)
        {
            // 魔法攻撃計算
            maxMATK = Item.maxMATK;
            minMATK = Item.minMATK;
            rangeMATK = maxMATK - minMATK;

            // 魔法攻撃最大計算
            maxMATK += (int)((rangeMATK) * (type.maxMATKAdj / 100.0));
            // 魔法攻撃最小計算
            minMATK += (int)((rangeMATK) * (type.minMATKAdj / 100.0));

            // 魔法攻撃強化数値
            // レベルから強化魔法加算値を取得
            upMagicUpVal = Item.upgMagicUpVal * (Level - 1);

            // The maximum was adjusted before the minimum, but both use the same precomputed
            // range, so the order does not change the result.
            maxMATK += upMagicUpVal;
            minMATK += upMagicUpVal;

            text = string.Format("{0}{1}{2}～{3}{4}", text, StringTable.GetString(StringTable.TableData.MAGIC_ATK), minMATK, maxMATK, GameConstants.NEW_LINE);
        }

        return text;
    }

    /// <summary>
    /// 防具情報からのパラメータ文字列生成
    /// </summary>
    /// <param name="packet">クエスト防具パケットレスポンス</param>
    /// <param name="ele">ItemElement</param>
    /// <returns>生成されたパラメータ文字列</returns>
    public static string GetClothParamText(ItemInfoClothingResponsePacket packet, ItemElement ele)
    {
        string text = string.Empty;

        // Weapons produce an empty string rather than defense lines.
        if (ele != null && ele.isWeapon)
        {
            return text;
        }

        int DEF = 0;
        int MDEF = 0;
        // As with the weapon builder, ele takes precedence and packet is dereferenced only when
        // ele is null.
        if (ele != null)
        {
            // 物理防御
            DEF = ele.DEF;
            // 魔法防御
            MDEF = ele.MDEF;
        }
        else
        {
            // 物理防御
            DEF = packet.inDEF;
            // 魔法防御
            MDEF = packet.inMDEF;
        }

        // 物理防御
        if (DEF != 0)
        {
            // Defense lines are omitted when the value is zero, so an item with neither defense
            // returns an empty string.
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.PHYSIC_DEF), DEF, GameConstants.NEW_LINE);
        }
        // 魔法防御
        if (MDEF != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.MAGIC_DEF), MDEF, GameConstants.NEW_LINE);
        }

        return text;
    }
    /// <summary>
    /// Level-based cloth text, the same shape as the weapon overload taking a level; weapons again
    /// yield an empty string.
    /// </summary>
    public static string GetClothParamText(ItemElement Item, int Level)
    {
        string text = string.Empty;

        if (Item.isWeapon)
        {
            return text;
        }

        // The physical and magic upgrade values feed DEF and MDEF: DEF 10, upgPhysicUpVal 2 and
        // Level 4 give 16.
        int DEF = Item.DEF + Item.upgPhysicUpVal * (Level - 1);
        int MDEF = Item.MDEF + Item.upgMagicUpVal * (Level - 1);

        // 物理防御
        if (Item.DEF != 0)
        {
            // Whether a line appears depends on the base DEF, not the upgraded total, and entries
            // end with ★ instead of a line break.
            text = string.Format("{0}{1}{2}★", text, StringTable.GetString(StringTable.TableData.PHYSIC_DEF), DEF);
        }
        // 魔法防御
        if (Item.MDEF != 0)
        {
            text = string.Format("{0}{1}{2}★", text, StringTable.GetString(StringTable.TableData.MAGIC_DEF), MDEF);
        }

        return text;
    }

    /// <summary>
    /// 共通パラメータからのパラメータ文字列生成
    /// </summary>
    /// <param name="packet">クエスト防具パケットレスポンス</param>
    /// <param name="ele">ItemElement</param>
    /// <returns>生成されたパラメータ文字列</returns>
    public static string GetAllParamText(ItemInfoClothingResponsePacket packet, ItemElement ele)
    {
        string text = string.Empty;

        // 計算用変数初期化
        int DEF = 0;
        int MDEF = 0;
        // Attack values exist only on ele; on the packet path the packet contributes just DEF and
        // MDEF.
        int minATK = (ele != null) ? ele.minATK : 0;
        int maxATK = (ele != null) ? ele.maxATK : 0;
        int minMATK = (ele != null) ? ele.minMATK : 0;
        int maxMATK = (ele != null) ? ele.maxMATK : 0;
        int STR = 0;
        int MEN = 0;
        int VIT = 0;
        int INT = 0;
        int SP = 0;
        int HP = 0;
        int DEX = 0;

        if (ele != null)
        {
            // 物理防御
            DEF = ele.DEF;
            // 魔法防御
            MDEF = ele.MDEF;
        }
        else
        {
            // 物理防御
            DEF = packet.inDEF;
            // 魔法防御
            MDEF = packet.inMDEF;
        }

        if (ele != null)
        {
            // Only items of kind 2 get the range adjustment, always with weapon type 1 and
            // no upgrade bonus; other kinds show their raw attack values.
            if(ele.itemKind == 2)
            {
                minATK = ele.minATK;
                maxATK = ele.maxATK;
                minMATK = ele.minMATK;
                maxMATK = ele.maxMATK;

                // タイプ情報
                WeaponTypeElement type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(1);

                // 物理攻撃幅
                int rangeATK = maxATK - minATK;
                // Example with range 20 and type 1 adjustments of 50 and 25: min 10 becomes 20 and
                // max 30 becomes 35.
                minATK += (int)((rangeATK) * (type.minATKAdj / 100.0));
                maxATK += (int)((rangeATK) * (type.maxATKAdj / 100.0));

                // 魔法攻撃幅
                int rangeMATK = maxMATK - minMATK;
                minMATK += (int)((rangeMATK) * (type.minMATKAdj / 100.0));
                maxMATK += (int)((rangeMATK) * (type.maxMATKAdj / 100.0));
            }
        }

        // Stat adjustments are read only from ele, so packet-only calls list defenses and nothing
        // else.
        if (ele != null)
        {
            INT = ele.adjustINT;
            STR = ele.adjustSTR;
            MEN = ele.adjustMEN;
            VIT = ele.adjustVIT;
            SP = ele.adjustSP;
            HP = ele.adjustHP;
            DEX = ele.adjustDEX;
        }

        // 物理攻撃
        if (minATK != 0 || maxATK != 0)
        {
            // An attack line is shown when either bound is nonzero, whereas the weapon builders
            // test only the maximum.
            text = string.Format("{0}{1}{2}～{3}{4}", text, StringTable.GetString(StringTable.TableData.PHYSIC_ATK), minATK, maxATK, GameConstants.NEW_LINE);
        }
        // 魔法攻撃
        if (minMATK != 0 || maxMATK != 0)
        {
            text = string.Format("{0}{1}{2}～{3}{4}", text, StringTable.GetString(StringTable.TableData.MAGIC_ATK), minMATK, maxMATK, GameConstants.NEW_LINE);
        }
        // 物理防御
        if (DEF != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.PHYSIC_DEF), DEF, GameConstants.NEW_LINE);
        }
        // 魔法防御
        if (MDEF != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.MAGIC_DEF), MDEF, GameConstants.NEW_LINE);
        }
        // 感知力(HP)
        if (HP != 0)
        {
            // Lines after the defenses follow a fixed order: HP, SP, STR, INT, VIT, MEN, DEX.
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_HP), HP, GameConstants.NEW_LINE);
        }
        // 感知力(SP)
        if (SP != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_SP), SP, GameConstants.NEW_LINE);
        }
        // 感知力(力)
        if (STR != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_POWER), STR, GameConstants.NEW_LINE);
        }
        // 感知力(知力)
        if (INT != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_INTELLI), INT, GameConstants.NEW_LINE);
        }
        // 感知力(体力)
        if (VIT != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_PHYSICAL), VIT, GameConstants.NEW_LINE);
        }
        // 感知力(精神)
        if (MEN != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_MIND), MEN, GameConstants.NEW_LINE);
        }
        // 攻撃速度
        if (DEX != 0)
        {
            text = string.Format("{0}{1}{2}{3}", text, StringTable.GetString(StringTable.TableData.SENSO_RC_DEX), DEX, GameConstants.NEW_LINE);
        }

        return text;
    }

    /// <summary>
    /// Splits the value into two ints: 4294967301 (2^32 + 5) is stored as 5 under "i"+key and 1
    /// under "u"+key.
    /// </summary>
    public static void SetLong(string key, long value)
    {
        // 下位32ビットと上位32ビットをそれぞれINTで保存
        PlayerPrefs.SetInt("i" + key, (int)value);
        // The arithmetic shift keeps the sign, so a negative long stores -1 or another negative
        // int as its high half.
        PlayerPrefs.SetInt("u" + key, (int)(value >> 32));
    }

    public static long GetLong(string key)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset key reads back as 0.
        int lowerBits = PlayerPrefs.GetInt("i" + key);
        // Casting through uint zero-extends the high half before it is shifted into the top 32
        // bits.
        ulong val = (uint)PlayerPrefs.GetInt("u" + key);
        val <<= 32;
        // lowerBits is widened through uint so a negative low int such as -1 fills only the low 32
        // bits and leaves the high half intact.
        return (long)val | (uint)lowerBits;
    }

    /// <summary>
    /// Each half is checked and deleted separately, so a key with only one half stored is still
    /// fully removed.
    /// </summary>
    public static void DeleteLongKey(string key)
    {
        string lowKey = "i" + key;
        string highKey = "u" + key;
        if (PlayerPrefs.HasKey(lowKey))
        {
            PlayerPrefs.DeleteKey(lowKey);
        }
        if (PlayerPrefs.HasKey(highKey))
        {
            PlayerPrefs.DeleteKey(highKey);
        }
    }
}
