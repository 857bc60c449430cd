/// <summary>
/// One row of SkillData.
/// </summary>
public class SkillElement
{
	public int skill_no;
	public int consume_jobexp;
	public int consume_skill_point;
	public int[] listSkillCost;
	public int skill_type;
	public string mot_anim_name;
	public float spellcasting_time;
	public float adjustment_length;
	public byte adjustment_type;
	public bool coordinate_selecting;
	public byte adjustment_target;
	public float cool_time;
	public float invoke_time;
	public float black_out_time;
	public int camera_zoom_id;
	public int camera_shake_id;
	public int derivation_type;
	/// <summary>AttackCollisionGroupData rows of the hits, ten; 0 for none.</summary>
	public int[] hit_group_no;
	public float stiffen_time;
	/// <summary>SkillMotionData row of the skill for each weapon category; the first is the default.</summary>
	public int[] skill_motion_no_by_weapon;
	/// <summary>Whether the user passes through other characters while using the skill.</summary>
	public bool ignore_user_collision;
	/// <summary>Right weapon type the row is for; 255 for any weapon.</summary>
	public int weapon_type;
	/// <summary>Whom auto-hunt uses the skill on: 1 a player, 2 an enemy, 3 the user, 4 the user or a player.</summary>
	public byte auto_skill_target;
	/// <summary>Range kind auto-hunt keeps to when min_range and max_range are both 0: 2 is ranged, others melee.</summary>
	public byte auto_skill_range;
	public float min_range;
	public float max_range;

	private SkillMotionElement[] m_skill_motion_by_weapon;

	/// <summary>
	/// The motions of skill_motion_no_by_weapon (null where SkillMotionData has no row).
	/// </summary>
	public SkillMotionElement[] skill_motion_by_weapon
	{
		get
		{
			if (m_skill_motion_by_weapon == null)
			{
				m_skill_motion_by_weapon = System.Array.ConvertAll(skill_motion_no_by_weapon, no => GlobalResources.GLOBAL_RESOURCES.skillMotionData.find(no));
			}
			return m_skill_motion_by_weapon;
		}
	}

	/// <summary>
	/// The motion for the weapon category, else the default one. A dual-wield pair uses its right
	/// weapon's category.
	/// </summary>
	public SkillMotionElement get_skill_motion_by_weapon(byte weapon_category, byte dual_type)
	{
		SkillMotionElement[] motions = skill_motion_by_weapon;
		if (weapon_category < motions.Length && motions[weapon_category] != null)
		{
			return motions[weapon_category];
		}
		return motions.Length > 0 ? motions[0] : null;
	}
	public int derivation_skill_id;
	/// <summary>What the skill does beyond its motion, as a command and its argument (a crafting skill's "create" and recipe number).</summary>
	public string script;

	/// <summary>
	/// The rows of the skills for the weapons, each followed by the chain of skills it derives
	/// into; a skill already listed, or missing from SkillData, is not added again.
	/// </summary>
	public static System.Collections.Generic.List<SkillElement> GetSkillElementsAddDeriveSkills(System.Collections.Generic.List<string> skillIds, int right_weapon_type, int left_weapon_type)
	{
		System.Collections.Generic.List<SkillElement> list = new System.Collections.Generic.List<SkillElement>();
		foreach (string id in skillIds)
		{
			int no;
			if (!int.TryParse(id, out no)) continue;
			while (no != 0 && !list.Exists(e => e.skill_no == no))
			{
				SkillElement element = GlobalResources.GLOBAL_RESOURCES.skillData.find(no, right_weapon_type, left_weapon_type);
				if (element == null) break;
				list.Add(element);
				no = element.derivation_skill_id;
			}
		}
		return list;
	}

	/// <summary>
	/// The effects of the skills' motions (adjustment, casting and invoking, for every weapon),
	/// each once; ids without an EffectData row are skipped.
	/// </summary>
	public static System.Collections.Generic.List<EffectElement> GetEffectsBySkills(System.Collections.Generic.List<SkillElement> skills)
	{
		System.Collections.Generic.List<EffectElement> effects = new System.Collections.Generic.List<EffectElement>();
		foreach (SkillElement skill in skills)
		{
			foreach (SkillMotionElement motion in skill.skill_motion_by_weapon)
			{
				if (motion == null) continue;
				foreach (string effect_id in new string[] { motion.adjustment_effect_id, motion.spellcasting_effect_id, motion.invoke_effect_id })
				{
					EffectElement effect = !string.IsNullOrEmpty(effect_id) ? GlobalResources.GLOBAL_RESOURCES.effectData.find(effect_id) : null;
					if (effect != null && !effects.Contains(effect))
					{
						effects.Add(effect);
					}
				}
			}
		}
		return effects;
	}
}
