/*
 * Defines the entries a shortcut bar can hold and a container that keeps them in fixed-size slots.
 * ShortcutData carries a ShortcutKind. Each subclass (item, skill, emotion, special) sets that
 * kind in its constructors and reports a ShortCutDataType through an overridden property. Shortcut
 * holds an array of SHORTCUT_MAX_COUNT slots that callers fill with ShortcutSet or clear with
 * DataReset, and empty slots are null. Its query methods scan the slots in index order, test each
 * entry's runtime type or kind, skip entries missing the data they compare, and match by number,
 * unique ID, emotion number or instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NONE is 0 and the following members count up from it implicitly. Each value is returned by
/// exactly one class's shortCutClassType.
/// </summary>
public enum ShortCutDataType
{
    NONE = 0,
    ITEM,
    SKILL,
    EMOTION,
    SPECIAL,
}

public class ShortcutData
{
    public ShortcutKind kind;

    /// <summary>
    /// Callers can switch on this value instead of type-testing. The base class reports NONE and
    /// each subclass overrides it with its own member.
    /// </summary>
    public virtual ShortCutDataType shortCutClassType { get { return ShortCutDataType.NONE; } }
}

public class ItemShortcutData : ShortcutData
{
    public long itemUniqueID;

    public ItemInfo itemInfo;

    public float coolStartTime;

    public float coolEndTime;

    /// <summary>
    /// This constructor leaves itemInfo null. IsShortCut(long) skips such slots, while
    /// GetItemIndexs(long) still finds them because it compares only itemUniqueID.
    /// </summary>
    public ItemShortcutData(long uniqueID)
    {
        kind = ShortcutKind.Item;
        itemUniqueID = uniqueID;
    }

    public ItemShortcutData(ItemInfo info)
    {
        kind = ShortcutKind.Item;
        // With a null info, itemUniqueID keeps its default of 0, which GetItemIndexs(long) never
        // matches because it rejects IDs below 1.
        if (info!=null)
        itemUniqueID = info.m_itemUniqueID;
        itemInfo = info;
    }

    public override ShortCutDataType shortCutClassType { get { return ShortCutDataType.ITEM; } }
}

public class SkillShortcutData : ShortcutData
{
    public SkillInstance skill = null;

    public SkillInfo skillInfo;


    public EquipListResponsePacket eqListPacket;
    public InventoryListResponsePacket.Bag[] eqListbags;
    public float eqPacketUseTime = 0;

    public float forceNotUseSkillTime = 0.0f;

    /// <summary>
    /// This constructor leaves skillInfo null, so the slot is invisible to every lookup here that
    /// matches by skill item number.
    /// </summary>
    public SkillShortcutData(SkillInstance in_skill)
    {
        kind = ShortcutKind.Skill;
        skill = in_skill;
    }

    public SkillShortcutData(SkillInstance in_skill, SkillInfo info)
    {
        kind = ShortcutKind.Skill;
        skill = in_skill;
        skillInfo = info;
    }

    /// <summary>
    /// Builds both skill and skillInfo from the global tables. Name, level limit and icon come from
    /// the skill item element. Skill point and job experience costs, and skillNo, come from the
    /// skill element referenced by charge0_normal_skill_id.
    /// </summary>
    public SkillShortcutData(int skill_item_id)
    {
        // スキルアイテルデータを取得する
        SkillItemData skillItemData = GlobalResources.GLOBAL_RESOURCES.skillItemData;
        SkillItemElement skillItemElement = skillItemData.find(skill_item_id);

        // スキルデータを取得する
        SkillData skillData = GlobalResources.GLOBAL_RESOURCES.skillData;
        SkillElement skillElement = skillData.find(skillItemElement.charge0_normal_skill_id);

        kind = ShortcutKind.Skill;
        skill = new SkillInstance(skillItemElement);
        skillInfo = new SkillInfo(skillItemElement.japanese_name, skillItemElement.limitLv,
            skillElement.consume_skill_point, skillElement.consume_jobexp, skillItemElement.icon_texture_name);
        skillInfo.skillNo = skillElement.skill_no;
        skillInfo.skillItemNo = skillItemElement.skill_item_no;
    }

    public override ShortCutDataType shortCutClassType { get { return ShortCutDataType.SKILL; } }

        /// <summary>
        /// Stores the three values together. ResetUsedWeaponCheckEqlistInfo sets them back to null,
        /// null and 0.
        /// </summary>
        public void UsedWeaponCheckEqlistInfo(EquipListResponsePacket eqListPacket,InventoryListResponsePacket.Bag[] eqListbags,float eqPacketUseTime)
    {
       
        this.eqListPacket = eqListPacket;
        this.eqListbags = eqListbags;
        this.eqPacketUseTime = eqPacketUseTime;
    }

    public void ResetUsedWeaponCheckEqlistInfo()
    {
        eqListPacket = null;
        eqListbags = null;
        eqPacketUseTime = 0;
    }

    /// <summary>
    /// 指定した秒数スキルが発動しないようにする
    /// </summary>
    /// <param name="forceNotUseSkillTime"></param>
    public void ForceNotUseSkill(float forceNotUseSkillTime)
    {
        this.forceNotUseSkillTime = forceNotUseSkillTime;
    }

    /// <summary>
    /// スキルを発動しない状態を終了する
    /// </summary>
    public void ResetForceNotUseSkill()
    {
        forceNotUseSkillTime = 0;
    }
}

public class EmotionShortcutData : ShortcutData
{
    public EmotionElement emotionEle = null;

    public EmotionShortcutData(EmotionElement in_emotionEle)
    {
        kind = ShortcutKind.Emotion;
        emotionEle = in_emotionEle;
    }

    public override ShortCutDataType shortCutClassType { get { return ShortCutDataType.EMOTION; } }
}

//ショートカットの特殊データ
//ペットコマンドや回避や移動、操作のショートカットを行うために作成
public class SpecialShortcutData : ShortcutData
{

    public SkillItemElement ele = null;

    /// <summary>
    /// The kind is chosen from ele.trigger: 7 gives Attack, 8 Jump, 9 Step and 11 SkillBoost. Any
    /// other trigger, or a null ele, gives Non. For example, trigger 11 produces a slot that
    /// GetSkillBoostList reports.
    /// </summary>
    public SpecialShortcutData(SkillItemElement in_ele)
    {
        ele = in_ele;

        if (ele != null)
        {
            switch (ele.trigger)
            {
                case 7:
                    kind = ShortcutKind.Attack;
                    break;
                case 8:
                    kind = ShortcutKind.Jump;
                    break;
                case 9:
                    kind = ShortcutKind.Step;
                    break;
                case 11:
                    kind = ShortcutKind.SkillBoost;
                    break;
                default:
                    kind = ShortcutKind.Non;
                    break;
            }
        }
        else
        {
            kind = ShortcutKind.Non;
        }
    }

    public override ShortCutDataType shortCutClassType { get { return ShortCutDataType.SPECIAL; } }
}

//ショートカットのデータ制御
public class Shortcut
{
    //GameWindowのショートカットリストに登録されているデータです。
    public ShortcutData[] shortcutData;

    public Shortcut()
    {
        // The slot count is fixed here. Every slot starts null until ShortcutSet fills it.
        shortcutData = new ShortcutData[ShortCutManager.SHORTCUT_MAX_COUNT];
    }
    
    /// <summary>
    /// The constraint admits any ShortcutData subclass, and passing null empties the slot. An index
    /// outside the array throws IndexOutOfRangeException.
    /// </summary>
    public void ShortcutSet<T>(int index, T data) where T: ShortcutData
    {
        shortcutData[index] = data;
    }

    public void DataReset()
    {
        // Iterates SHORTCUT_MAX_COUNT rather than shortcutData.Length, which is the same value
        // while the array is only created in the constructor.
        for (int i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; ++i)
        {
            shortcutData[i] = null;
        }
    }

    /// <summary>
    /// 指定したスキルIDがショートカットされているか？
    /// </summary>
    /// <param name="in_skillItemNo"></param>
    /// <returns></returns>
	public bool IsShortCut(int in_skillItemNo)
    {
        // A skill item number counts as shortcut if it appears either in a skill slot's skillInfo
        // or in a special slot's ele. The first hit returns true.
        for (int i = 0; i < shortcutData.Length; i++)
        {
            if (shortcutData[i] is SkillShortcutData)
            {
                SkillShortcutData sData = (SkillShortcutData)shortcutData[i];
                if (sData.skillInfo != null)
                {
                    if (sData.skillInfo.skillItemNo == in_skillItemNo)
                        return true;
                }
            }

            if (shortcutData[i] is SpecialShortcutData)
            {
                SpecialShortcutData sData = (SpecialShortcutData)shortcutData[i];
                // ペットの移動時にはSkillItemElementがnullなので
                // Nullチェックしておく
                if (sData.ele != null)
                {
                    if (sData.ele.skill_item_no == in_skillItemNo)
                        return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Only item slots with a non-null itemInfo are compared, so entries built from a bare unique
    /// ID never match here.
    /// </summary>
    public bool IsShortCut(long in_uniqueID)
    {
        for (int i = 0; i < shortcutData.Length; i++)
        {
            if (shortcutData[i] is ItemShortcutData)
            {
                ItemShortcutData iData = (ItemShortcutData)shortcutData[i];
                if (iData.itemInfo == null)
                    continue;
                if (iData.itemUniqueID == in_uniqueID)
                    return true;
            }
        }
        return false;
    }
    
    public bool IsShortCut(EmotionElement in_emotion)
    {
        // Matching is by emotion_no, not by reference, so a different EmotionElement with the same
        // number still matches.
        if (in_emotion == null)
            return false;

        for (int i = 0; i < shortcutData.Length; i++)
        {
            if (shortcutData[i] is EmotionShortcutData)
            {
                EmotionShortcutData sData = (EmotionShortcutData)shortcutData[i];
                if (sData.emotionEle != null)
                {
                    if (sData.emotionEle.emotion_no == in_emotion.emotion_no)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したスキルインスタンスをリストから見つけ出し、
    /// そのスキルアイテムNoを返す
    /// </summary>
    /// <param name="in_skillInstance">スキルインスタンス</param>
    /// <returns>なければ-1</returns>
    public int FindSkillItemNo(SkillInstance in_skillInstance)
    {
        for(int i = 0; i < shortcutData.Length; i++)
        {
            if (!(shortcutData[i] is SkillShortcutData))
                continue;

            SkillShortcutData sData = (SkillShortcutData)shortcutData[i];
            if (sData.skill == null)
                continue;

            // A null argument never matches because slots with a null skill are skipped first, so
            // the method returns -1.
            if (sData.skill != in_skillInstance)
                continue;
            
            // The single-argument SkillShortcutData constructor leaves skillInfo null;
            // such slots are skipped.
            if (sData.skillInfo == null)
                continue;
            return sData.skillInfo.skillItemNo;
        }

        return -1;
    }

    public int[] GetItemIndexs(long in_uniqueID)
    {
        List<int> indexs = new List<int>();

        // IDs of 0 or below return an empty array at once. This also keeps unset items with ID 0
        // from matching.
        if (in_uniqueID < 1)
            return indexs.ToArray();
        
        // Collects every matching slot in ascending order. For example, the same unique ID in
        // slots 2 and 5 gives {2, 5}.
        for (int i = 0; i < shortcutData.Length; i++)
        {
            if (!(shortcutData[i] is ItemShortcutData))
                continue;
            
            ItemShortcutData iData = (ItemShortcutData)shortcutData[i];
            if (iData.itemUniqueID != in_uniqueID)
                continue;
            
            indexs.Add(i);
        }

        return indexs.ToArray();
    }
    /// <summary>
    /// Overload resolution picks this version for an int argument and the unique-ID version for a
    /// long. An int variable holding a unique ID would be compared against m_itemNo instead.
    /// </summary>
    public List<int> GetItemIndexs(int in_itemNo)
    {
        List<int> indexs = new List<int>();

        for (int i = 0; i < shortcutData.Length; i++)
        {
            ItemShortcutData iData = shortcutData[i] as ItemShortcutData;
            if (iData == null)
                continue;

            if (iData.itemInfo == null)
                continue;

            if (iData.itemInfo.m_itemNo != in_itemNo)
                continue;

            indexs.Add(i);
        }

        return indexs;
    }

    /// <summary>
    /// 指定したskill_item_noのスキルのindexを取得する
    /// </summary>
    /// <param name="in_skillItemNo"></param>
    /// <returns></returns>
    public int[] GetSkillIndexs(int in_skillItemNo)
    {
        List<int> indexs = new List<int>();

        for (int i = 0; i < shortcutData.Length; i++)
        {
            if (!(shortcutData[i] is SkillShortcutData))
                continue;

            SkillShortcutData sData = (SkillShortcutData)shortcutData[i];
            if (sData.skillInfo == null)
                continue;

            if (sData.skillInfo.skillItemNo != in_skillItemNo)
                continue;

            indexs.Add(i);
        }

        return indexs.ToArray();
    }

    /// <summary>
    /// かまえで使うスキルのindexを取得する
    /// </summary>
    /// <param name="nodeSkillList"></param>
    /// <returns></returns>
    public List<int> GetSkillIndexs(List<SkillItemElement> nodeSkillList)
    {
        List<int> indexs = new List<int>();

        for (int i = 0; i < shortcutData.Length; i++)
        {
            SkillShortcutData sData = shortcutData[i] as SkillShortcutData;
            if (sData == null)
                continue;

            if (sData.skillInfo == null)
                continue;

            // A slot is included when its skill item number appears anywhere in nodeSkillList.
            // Each slot costs one linear scan of that list.
            int index = nodeSkillList.FindIndex(item => item.skill_item_no == sData.skillInfo.skillItemNo);
            if (index < 0)
                continue;
         
            indexs.Add(i);
        }

        return indexs;
    }

    // スキルブースト用のindexを取得する
    public List<int> GetSkillBoostList()
    {
        List<int> indexs = new List<int>();

        for (int i = 0; i < shortcutData.Length; i++)
        {
            // スキルブーストのみチェックする
            if (shortcutData[i] == null || shortcutData[i].kind != ShortcutKind.SkillBoost)
                continue;

            indexs.Add(i);
        }

        return indexs;
    }
}
