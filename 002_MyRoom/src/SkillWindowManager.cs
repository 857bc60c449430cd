/*
 * A MonoBehaviour singleton that hides the main UI and opens the skill menu window on Awake, then
 * restores the UI and destroys itself when that window's callback fires. The LearnSkillUpdate
 * coroutine reloads the learned-skill list from the server and appends the slot and
 * reincarnation-bonus skill numbers. It turns the charged time of disabled skills into remaining
 * charge, picks the enabled entry as the refresh skill, and then reloads the cleared-quest list.
 * Update counts that refresh skill's time down each frame and raises IsRefreshSkillUpdate at zero,
 * which pauses the countdown until the next LearnSkillUpdate finishes. The query methods check
 * learned state and skill-tree nodes against the global skill item data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torrelix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillWindowManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no manager object exists.
    /// </summary>
    public static SkillWindowManager m_inst;

    private int[] m_LearnSkillsFromSlot;
    private int[] m_LearnSkillsFromReinBonus;
    /// <summary>
    /// Server entries come first, followed by the slot and reincarnation-bonus entries, whose
    /// enable is null; LearnSkills hands out a new array copy on every access.
    /// </summary>
    private List<LerningSkillLoadResponsePacket.LerningSkillInfo> m_LearnSkills = new List<LerningSkillLoadResponsePacket.LerningSkillInfo>();
    public LerningSkillLoadResponsePacket.LerningSkillInfo[] LearnSkills
    { get { return m_LearnSkills.ToArray(); } }

    public int[] LearnSkillsFromSlot
    { get { return m_LearnSkillsFromSlot; } }

    public int[] LearnSkillsFromReinBonus
    { get { return m_LearnSkillsFromReinBonus; } }

    /// <summary>
    /// A nullable struct copy of the entry at m_RefreshSkillIndex, so Update has to write each
    /// change to both places.
    /// </summary>
    private LerningSkillLoadResponsePacket.LerningSkillInfo? m_RefreshSkill = null;
    public LerningSkillLoadResponsePacket.LerningSkillInfo? RefreshSkill
    { get { return m_RefreshSkill; } }

    /// <summary>
    /// Set to -1 while loading and only read when m_RefreshSkill has a value, which is always
    /// assigned together with it.
    /// </summary>
    private int m_RefreshSkillIndex = 0;

    /// <summary>
    /// Set by Update when the refresh skill's countdown runs out, and cleared only at the end of
    /// LearnSkillUpdate.
    /// </summary>
    private bool m_IsRefreshSkillUpdate = false;
    public bool IsRefreshSkillUpdate
    { get { return m_IsRefreshSkillUpdate; } }
    /// <summary>
    /// Both limits come from the first value of a constant entry; their ratio converts charged time
    /// into remaining charge.
    /// </summary>
    private int m_RefreshSkillRestTimeMax = 0;
    private int m_RefreshSkillChargeTimeMax = 0;

    private int m_NumJobNo = 1;
    public int NumJobNo
    {
        get { return m_NumJobNo; }
        set { m_NumJobNo = value; }
    }

    public List<QuestClearInfo> QuestClearList { get; set; }

	void Awake()
	{
        m_inst = this;

        // int.Parse throws if the constant's first value is not an integer.
        m_RefreshSkillRestTimeMax = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REFRESH_SKILL_REST_TIME_MAX).value[0]);
        m_RefreshSkillChargeTimeMax = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REFRESH_SKILL_CHARGE_TIME_MAX).value[0]);

        UIManager.MainUIVisible = false;
        QuestClearList = new List<QuestClearInfo>();

        // Closing the window restores the main UI and destroys this object, which runs OnDestroy
        // and clears m_inst.
        SkillMenuWindow.Create((arg1) =>
        {
            UIManager.MainUIVisible = true;

            Destroy(this.gameObject);
        });
	}

    void Update()
    {
        if (!m_RefreshSkill.HasValue)
        {
            return;
        }
        if (m_IsRefreshSkillUpdate)
        {
            return;
        }
        var refreshSkill = m_RefreshSkill.Value;

        // Entries that are already at zero are left alone, so a finished countdown stops changing.
        if (refreshSkill.charged_time.TotalSeconds <= 0)
        {
            return;
        }

        // For example, a charged_time of 1.0 s with deltaTime 0.016 leaves 0.984 s; an overshoot
        // below zero is clamped to zero.
        var restTime = refreshSkill.charged_time - TimeSpan.FromSeconds(Time.deltaTime);
        if (restTime < TimeSpan.FromMilliseconds(0))
        {
            restTime = TimeSpan.FromMilliseconds(0);
            // The refresh skill is only picked when enable is true, so reaching zero here normally
            // raises the flag.
            if (refreshSkill.enable.Value)
            {
                m_IsRefreshSkillUpdate = true;
            }
        }

        refreshSkill.charged_time = restTime;
        // The entry is a value type, so the changed copy must be stored back into the list and the
        // field.
        m_LearnSkills[m_RefreshSkillIndex] = refreshSkill;
        m_RefreshSkill = refreshSkill;
    }

	public IEnumerator LearnSkillUpdate()
	{
        // リスト初期化
        m_RefreshSkill = null;
        // Stays -1 until the scan below finds an enabled entry.
        m_RefreshSkillIndex = -1;
        m_LearnSkills.Clear();
        object request = CommonApi.LerningSkillLoadListStart((LerningSkillLoadResponsePacket.LerningSkillInfo[] skillitem_noS, int[] slot_skillitem_noS, int[] reincarnation_bonus_skillitem_noS) => {
            m_LearnSkills.AddRange (skillitem_noS);
            m_LearnSkillsFromSlot = slot_skillitem_noS;
            m_LearnSkillsFromReinBonus = reincarnation_bonus_skillitem_noS;
        }, true, true);
        // Yielding the request lets the coroutine resume after it, and the code below reads the
        // arrays its callback filled.
        yield return request;

        // 輪生で習得できるように変更されたスキルをプレイヤーに反映させる
        if (m_LearnSkillsFromSlot != null && m_LearnSkillsFromSlot.Length > 0)
        {
            // Entries start as default struct values, so charged_time is zero and a null enable
            // makes the recharge scan skip them.
            LerningSkillLoadResponsePacket.LerningSkillInfo[] limit_skills = new LerningSkillLoadResponsePacket.LerningSkillInfo[m_LearnSkillsFromSlot.Length];
            for (int i = 0; i < limit_skills.Length; i++)
            {
                limit_skills[i].skillitem_no = m_LearnSkillsFromSlot[i];
                limit_skills[i].enable = null;
            }
            m_LearnSkills.AddRange(limit_skills);
        }

        if (m_LearnSkillsFromReinBonus != null && m_LearnSkillsFromReinBonus.Length > 0)
        {
            LerningSkillLoadResponsePacket.LerningSkillInfo[] default_skills = new LerningSkillLoadResponsePacket.LerningSkillInfo[m_LearnSkillsFromReinBonus.Length];
            for (int i = 0; i < default_skills.Length; i++)
            {
                default_skills[i].skillitem_no = m_LearnSkillsFromReinBonus[i];
                default_skills[i].enable = null;
            }
            m_LearnSkills.AddRange(default_skills);
        }

        // リチャージ中のスキルをチェック
        for (int i = 0; i < m_LearnSkills.Count; i++)
        {
            var learnSkill = m_LearnSkills[i];
            // A null enable marks the locally added slot and bonus entries.
            if (!learnSkill.enable.HasValue)
            {
                continue;
            }

            // An enabled entry is the one counting down; if several are enabled, the last one
            // wins.
            if (learnSkill.enable.Value)
            {
                m_RefreshSkill = m_LearnSkills[i];
                m_RefreshSkillIndex = i;
                continue;
            }

            // The rate is computed in float, so a charge max smaller than the rest max, or not an
            // exact multiple of it, keeps its fractional part.
            // For example, charge max 600 and rest max 300 give a rate of 2, and 100 seconds
            // already charged leaves 600 - 100 * 2 = 400 seconds. A rest max of 0 gives a
            // non-finite rate.
            float rate = (float)m_RefreshSkillChargeTimeMax / m_RefreshSkillRestTimeMax;
            double restSkillCharge = m_RefreshSkillChargeTimeMax - m_LearnSkills[i].charged_time.TotalSeconds * rate;
            // For example, with a rate of 2, a charged time of 400 s gives 600 - 800, which is
            // clamped to 0.
            if (restSkillCharge < 0)
            {
                restSkillCharge = 0;
            }
            learnSkill = m_LearnSkills[i];
            learnSkill.charged_time = TimeSpan.FromSeconds(restSkillCharge);
            m_LearnSkills[i] = learnSkill;
        }

        // クエスト情報を取得
        QuestClearList.Clear();
        request = CommonApi.QuestClearListStart((res) => {
            this.QuestClearList.AddRange(res.infoS);
        });
        yield return request;

        // Clearing the flag lets Update count down the newly chosen refresh skill again.
        m_IsRefreshSkillUpdate = false;
    }

    /// <summary>
    /// A skill counts as learned if it is passive, or if any list entry that CompareSkill_Node
    /// matches to it has a level at least as high.
    /// </summary>
    public bool GetIsLearn(int in_skillItemNo)
    {
        SkillItemData skillItemData = GlobalResources.GLOBAL_RESOURCES.skillItemData;

        // 指定したスキルを取得
        SkillItemElement skillItem = skillItemData.find(in_skillItemNo);
        // Passive skills (status, damage, counter and user) count as learned without checking the
        // list.
        if(skillItem.trigger >= (int)SkillItemElement.SkillTrigger.PASSIVE_STATUS &&
            skillItem.trigger <= (int)SkillItemElement.SkillTrigger.PASSIVE_USER)
        {
            return true;
        }
        // 取得済みのスキルと照らし合わせる
        foreach (var learnSkill in m_LearnSkills)
        {
            int skillitem_no = learnSkill.skillitem_no;
            SkillItemElement skillItemSub = skillItemData.find(skillitem_no);

            bool findNode = skillItemData.CompareSkill_Node(skillItem.skill_item_no, skillItemSub.skill_item_no);
            if (findNode)
            {
                if (skillItemSub.skill_level >= skillItem.skill_level)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A first value of zero or less means there is no precondition. Otherwise the method returns
    /// true if any value before the first non-positive one is learned; for example, [12, 0, 5]
    /// checks only 12.
    /// </summary>
    public bool IsPreconditionSkill(int[] in_skills)
    {
        if (in_skills[0] <= 0) return true;

        bool isCheck = false;

        int skill = in_skills[0];
        int[] skills = in_skills;

        for (int i = 0; i < skills.Length; i++)
        {
            skill = skills[i];

            if (skill <= 0) break;

            isCheck = GetIsLearn(skill);
            if (isCheck)
                break;
        }
        return isCheck;
    }

    /// <summary>
    /// Returns the skill data for the first learned precondition, or null when there is no
    /// precondition or none of them is learned.
    /// </summary>
    public SkillItemElement GetPreconditionSkill(int[] in_skills)
    {
        SkillItemElement sEle = null;

        if (in_skills[0] <= 0) return sEle;

        int skill = in_skills[0];
        int[] skills = in_skills;

        for (int i = 0; i < skills.Length; i++)
        {
            skill = skills[i];

            if (skill <= 0) break;

            if (GetIsLearn(skill))
            {
                sEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skill);
                return sEle;
            }
        }
        return sEle;
    }

    /// <summary>
    /// Starts from the base skill and returns the highest-level learned node of its tree; it
    /// returns the base itself when nothing higher is learned, and null when the tree lookup fails.
    /// </summary>
    public SkillItemElement GetLernMaxLevelSkill(SkillItemElement base_skillEle)
    {
        List<SkillItemElement> nodeSkillItemList = GetSkillTreeNodeSkill(base_skillEle.skill_item_no);
        if (nodeSkillItemList == null) return null;

        SkillItemElement skillEle = base_skillEle;

        foreach (var learnSkill in m_LearnSkills)
        {
            int skillitem_no = learnSkill.skillitem_no;

            foreach (var nodeSkillEle in nodeSkillItemList)
            {
                if (skillitem_no == nodeSkillEle.skill_item_no)
                {
                    // This compares against the best found so far, starting from the base skill, so
                    // the highest-level matching learned node wins.
                    if (nodeSkillEle.skill_level > skillEle.skill_level)
                        skillEle = nodeSkillEle;
                }
            }
        }
        return skillEle;
    }

    /// <summary>
    /// Builds the tree from the level-one skill and keeps nodes one level above the given skill
    /// whose first precondition is that skill. The player's reincarnation count must also meet the
    /// node's minimum. It returns null rather than an empty list.
    /// </summary>
    public List<SkillItemElement> FindNextLevelSkill(int skillItemNo)
    {
        SkillItemElement baseSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemNo);
        if (baseSkillEle == null) return null;

        SkillItemElement levelOneSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.GetLevelOneSkill(skillItemNo);
        if (levelOneSkillEle == null) return null;

        var nodeSkills = GetSkillTreeNodeSkill(levelOneSkillEle.skill_item_no);
        if (nodeSkills == null) return null;

        List<SkillItemElement> skillItemList = new List<SkillItemElement>();
        foreach (var nodeSkill in nodeSkills)
        {
            if (nodeSkill.skill_level != baseSkillEle.skill_level + 1) continue;
            if (nodeSkill.precondition_skill_item_no[0] != baseSkillEle.skill_item_no) continue;
            if (PlayerController.inst.playerStatus.reincarnationCount < nodeSkill.limit_reincarnation_count_min) continue;

            skillItemList.Add(nodeSkill);
        }

        if (skillItemList.Count <= 0) return null;
        return skillItemList;
    }

    /// <summary>
    /// Unlike FindNextLevelSkill, this ignores preconditions and the reincarnation limit and keeps
    /// every node at the given level.
    /// </summary>
    public List<SkillItemElement> FindTargetLevelSkill(int skillItemNo, int in_lv)
    {
        SkillItemElement baseSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.GetLevelOneSkill(skillItemNo);
        if (baseSkillEle == null) return null;

        var nodeSkills = GetSkillTreeNodeSkill(baseSkillEle.skill_item_no);
        if (nodeSkills == null) return null;

        List<SkillItemElement> skillItemList = new List<SkillItemElement>();
        foreach (var nodeSkill in nodeSkills)
        {
            if (nodeSkill.skill_level != in_lv) continue;

            skillItemList.Add(nodeSkill);
        }

        if (skillItemList.Count <= 0) return null;
        return skillItemList;
    }

    /// <summary>
    /// Assumes a tree's nodes have consecutive numbers after its base and appear in that order in
    /// the elements array. For example, with base 100 at level 1, node 101 at level 2 with
    /// precondition 100 is chained. Node 102 at level 2 with precondition 100 is added as a sibling
    /// of 101, and node 103 at level 1 ends the walk.
    /// </summary>
    public List<SkillItemElement> GetSkillTreeNodeSkill(int skillItemNo)
    {
        SkillItemElement baseSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemNo);
        if (baseSkillEle == null)
        {
            return null;
        }

        List<SkillItemElement> skillItemNodeList = new List<SkillItemElement>();
        int skillItemNoTemp = baseSkillEle.skill_item_no;
        skillItemNodeList.Add(GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemNoTemp));

        SkillItemElement[] skillItemElements = GlobalResources.GLOBAL_RESOURCES.skillItemData.elements;
        foreach (var skillItemEle in skillItemElements)
        {
            // このスキルの派生スキルを探す
            if (skillItemNoTemp + 1 != skillItemEle.skill_item_no) continue;

            // 次の基準スキルに到達したら終了
            if (skillItemEle.skill_level == 1) break;

            // 派生スキルが見つかった
            if (skillItemEle.precondition_skill_item_no[0] == skillItemNoTemp)
            {
                skillItemNodeList.Add(skillItemEle);
                skillItemNoTemp++;
                continue;
            }

            // 同じレベル・同じ前提スキルのスキルがリストにあるなら追加
            bool isAddNode = false;
            // The list is changed inside its own foreach, so the loop must break right after the
            // Add, before the enumerator moves on.
            foreach (var skillItemEle2 in skillItemNodeList)
            {
                if (skillItemEle2.precondition_skill_item_no[0] == skillItemEle.precondition_skill_item_no[0] &&
                    skillItemEle2.skill_level == skillItemEle.skill_level)
                {
                    // リストに追加
                    skillItemNodeList.Add(skillItemEle);
                    isAddNode = true;
                    break;
                }
            }
            // 見つからないなら抜ける
            if (!isAddNode) break;

            skillItemNoTemp++;
        }

        return skillItemNodeList;
    }

    /// <summary>
    /// Returns false until LearnSkillUpdate has stored the slot array.
    /// </summary>
    public bool IsSkillFromSlot(int _skillItemNo)
    {
        if (m_LearnSkillsFromSlot == null) return false;

        for (int i = 0; i < m_LearnSkillsFromSlot.Length; i++)
        {
            if (m_LearnSkillsFromSlot[i] == _skillItemNo)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The list is empty until LearnSkillUpdate has loaded it, so every quest reads as not cleared
    /// before then.
    /// </summary>
    public bool IsClearQuest(int quest_no)
    {
        foreach (var item in QuestClearList)
        {
            if(quest_no == item.quest_id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clearing the static stops callers from reaching a destroyed manager through m_inst.
    /// </summary>
    void OnDestroy()
    {
        m_inst = null;
    }
}
