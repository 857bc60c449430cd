/*
 * Defines SkillInstance, which holds the skills a skill item grants, in a 4×3 grid indexed by
 * charge level and action state. It also holds the charge time of each step and a cooldown timer.
 * Init resolves the item's skill ids through the global skill data and records the highest charge
 * level that has any skill. GetChargeLv and GetChargeTime scale the charge times by the player's
 * charge speed plus an optional adjustment. StartCoolTimeCount begins a cooldown, and
 * RemainCoolTime and IsReadyInput read it against Time.time. SkillBoostStatus pairs a boost info
 * object with the time the boost started.
 */
using UnityEngine;

public class SkillBoostStatus
{
    public SkillBoostInfo m_boostInfo;
    public float m_boostStartTime;

    public SkillBoostStatus(SkillBoostInfo boostInfo, float boostStartTime)
    {
        m_boostInfo = boostInfo;
        m_boostStartTime = boostStartTime;
    }

}

public class SkillInstance
{
    public SkillItemElement skillitem;
    private SkillElement[,] skills;
    /// <summary>
    /// Entry k is the time needed to charge from level k to level k+1, so three entries cover
    /// levels 0 to 3.
    /// </summary>
    private float[] chargeTimes;
    public int maxChargeLv;
    private int skillItemNo;
    private bool isInvalidInput;
    private float coolStartTime;
    private float coolTime;

    /// <summary>
    /// The three values are the column indexes of the skill grid, in the same order as the normal,
    /// jumping and riding ids in Init.
    /// </summary>
    public enum ActionState
    {
        NORMAL,
        JUMPING,
        RIDING,
    }

    public SkillInstance() { }

    public SkillInstance(SkillItemElement p_skillItem)
    {
        Init(p_skillItem, 0, 0);
    }

    public SkillInstance(SkillItemElement p_skillItem, int right_weapon_type, int left_weapon_type)
    {
        Init(p_skillItem, right_weapon_type, left_weapon_type);
    }

    /// <summary>
    /// Holds a single skill at charge 0 in the normal state. The charge times are all zero,
    /// maxChargeLv is 0, and skillitem stays null.
    /// </summary>
    public SkillInstance(SkillElement ele)
    {
        skills = new SkillElement[4, 3];
        skills[(int)ActionState.NORMAL, 0] = ele;
        chargeTimes = new float[3];
        maxChargeLv = 0;
    }

    public SkillElement normalSkill { get { return skills[(int)ActionState.NORMAL, 0]; } }
    /// <summary>
    /// Goes negative once the cooldown has passed. With the default zero start and length, the
    /// skill is ready from the start.
    /// </summary>
    public float RemainCoolTime { get { return coolStartTime + coolTime - Time.time; } }
    public float CoolStartTime { get { return coolStartTime; } }
    public float CoolEndTime { get { return coolStartTime + coolTime; } }
    public bool IsReadyInput { get { return !isInvalidInput && RemainCoolTime <= 0; } }
    public int SkillItemNo { get { return skillItemNo; } }

    public void Init(SkillItemElement skillItem, int right_weapon_type, int left_weapon_type)
    {
        skillItemNo = skillItem.skill_item_no;

        int[,] skillId = new int[,]{
            {
                skillItem.charge0_normal_skill_id,
                skillItem.charge0_jumpping_skill_id,
                skillItem.charge0_riding_skill_id
            },
            {
                skillItem.charge1_normal_skill_id,
                skillItem.charge1_jumpping_skill_id,
                skillItem.charge1_riding_skill_id
            },
            {
                skillItem.charge2_normal_skill_id,
                skillItem.charge2_jumpping_skill_id,
                skillItem.charge2_riding_skill_id
            },
            {
                skillItem.charge3_normal_skill_id,
                skillItem.charge3_jumpping_skill_id,
                skillItem.charge3_riding_skill_id
            }
        };

        skills = new SkillElement[4, 3];

        // Ids of 0 leave their slot null, so GetSkill can return null for a stance the item does
        // not define.
        for (int i = 0; i < skillId.GetLength(0); ++i)
        {
            for (int j = 0; j < skillId.GetLength(1); ++j)
            {
                if (skillId[i, j] == 0)
                    continue;

                skills[i, j] = GlobalResources.GLOBAL_RESOURCES.skillData.find(skillId[i, j], right_weapon_type, left_weapon_type);
                // Rows are scanned in ascending order, so this ends at the highest row with any
                // nonzero id. For example, if charge0 and charge2 are defined and charge1 is all
                // zero, maxChargeLv is 2 and row 1 stays null.
                maxChargeLv = i;
            }
        }

        chargeTimes = new float[3];
        chargeTimes[0] = skillItem.charge1_charge_time;
        chargeTimes[1] = skillItem.charge2_charge_time;
        chargeTimes[2] = skillItem.charge3_charge_time;

        skillitem = skillItem;
    }

    public int GetChargeLv(float time, SkillAdjustStatus? skill_adjust)
    {
        float timeTotal;
        {
            if (maxChargeLv <= 0)
                return 0;

            timeTotal = 0;
            // The effective speed is the player's chargeSpeed plus the adjustment's chargeSpeed,
            // when an adjustment is given.
            float speed = NetManager.inst.mainPlayer.FieldPlayerCtrl.chargeSpeed + (skill_adjust == null ? 0 : ((SkillAdjustStatus)skill_adjust).chargeSpeed);

            // Compares the held time with cumulative scaled thresholds. For example, with
            // chargeTimes {1,2,3}, speed 2 and maxChargeLv 3, the thresholds are 0.5, 1.5 and 3.0.
            // A time of 1.0 gives level 1, and a time of 3.5 falls through to level 3.
            for (int i = 0; i < maxChargeLv; ++i)
            {
                timeTotal += chargeTimes[i] / speed;
                if (time < timeTotal)
                    return i;
            }

            return maxChargeLv;
        }
    }

    public float GetChargeTime(int chargeLv, SkillAdjustStatus? skill_adjust)
    {
        float speed = NetManager.inst.mainPlayer.FieldPlayerCtrl.chargeSpeed + (skill_adjust == null ? 0 : ((SkillAdjustStatus)skill_adjust).chargeSpeed);
        // Returns the scaled time of the single step starting at chargeLv, which must be 0 to 2.
        return chargeTimes[chargeLv] / speed;
    }

    /// <summary>
    /// Adds up the unscaled step times from 0 to chargeLv without applying charge speed. For
    /// example, chargeLv 1 gives chargeTimes[0] + chargeTimes[1].
    /// </summary>
    public float GetSumChargeTime(int chargeLv)
    {
        float timeTotal = 0;
        for (int i = 0; i <= chargeLv; ++i)
        {
            timeTotal += chargeTimes[i];
        }

        return timeTotal;
    }

    public SkillElement GetSkill(int chargeLv, ActionState ActType)
    {
        // Can return null when the item defines no skill for that charge level and state.
        return skills[chargeLv, (int)ActType];
    }

    public void StartCoolTimeCount(float val)
    {
        coolStartTime = Time.time;
        coolTime = val;
        // Also clears the invalid-input flag, so IsReadyInput depends only on the new cooldown.
        isInvalidInput = false;
    }
}

public class TrustAllCertificatePolicy
{
    public static bool OnRemoteCertificateValidationCallback(
        System.Object sender,
        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain,
        System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        // Accepts the server certificate only when no SSL policy errors are reported.
        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
    }
}
