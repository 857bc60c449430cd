/// <summary>
/// One row of SkillItemData.
/// </summary>
public class SkillItemElement
{
	/// <summary>
	/// How a skill is set off.
	/// </summary>
	public enum SkillTrigger
	{
		ACTIVE = 0,
		PASSIVE_STATUS,
		PASSIVE_DAMAGE,
		PASSIVE_COUNTER,
		PASSIVE_USER,
		BOOST,
		REFRESH,
		attack = 7,
		jump = 8,
		step = 9,
		ACTION,
		DEFENCE,
		EMOTION,
		JOB,
		MOTION,
	}

	/// <summary>
	/// A dual-wield kind; the number counts on from 150 in the weapon categories.
	/// </summary>
	public enum DualWeaponType
	{
		Type1 = 1,
		Type2,
		Type3,
		Type4,
		Type5,
		Type6,
		Type7,
		Type8,
		Type9,
		Type10,
	}

	public int skill_item_no;
	public string japanese_name;
	public int skill_level;
	public string icon_texture_name;
	public bool unique_flg;
	public int trigger;
	public int limitLv;
	public int[] precondition_skill_item_no = new int[0];
	public int costPoint;
	public int charge0_normal_skill_id;
	public bool IsDefaultSKill;
	public int skillboost_buff_id;
	public int master_skillitem_no;
	public int skillItem;
	public int clear_quest_no;
	public bool IsActiveSkill;
	/// <summary>How the skill is registered for a master job (2: kept when the job is stored).</summary>
	public byte isMasterRegist;
	public int branchType;
	public int[] usedWeapons = new int[0];
	public int[] usedDualType = new int[0];
	public int charge0_jumpping_skill_id;
	public int charge0_riding_skill_id;
	public int charge1_normal_skill_id;
	public int charge1_jumpping_skill_id;
	public int charge1_riding_skill_id;
	public int charge2_normal_skill_id;
	public int charge2_jumpping_skill_id;
	public int charge2_riding_skill_id;
	public int charge3_normal_skill_id;
	public int charge3_jumpping_skill_id;
	public int charge3_riding_skill_id;
	public float charge1_charge_time;
	public float charge2_charge_time;
	public float charge3_charge_time;
	public int job_no;
	public int jobNo;
	public int condition_display;
	public int limit_reincarnation_count_min;
	public int id;
	public int job_id;
	public bool IsManualPassive;
	public string japanese_description;
	public int skillboost_cost_jexp;

	/// <summary>
	/// The skill numbers of every charge stage (normal, jumping and riding), as text, each once in
	/// stage order; 0 (no skill) is left out.
	/// </summary>
	public System.Collections.Generic.List<string> GetSkillIds()
	{
		int[] nos = {
			charge0_normal_skill_id, charge0_jumpping_skill_id, charge0_riding_skill_id,
			charge1_normal_skill_id, charge1_jumpping_skill_id, charge1_riding_skill_id,
			charge2_normal_skill_id, charge2_jumpping_skill_id, charge2_riding_skill_id,
			charge3_normal_skill_id, charge3_jumpping_skill_id, charge3_riding_skill_id };
		System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
		foreach (int no in nos)
		{
			if (no != 0 && !ids.Contains(no.ToString()))
			{
				ids.Add(no.ToString());
			}
		}
		return ids;
	}
}
