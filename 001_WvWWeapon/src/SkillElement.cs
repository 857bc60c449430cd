/// <summary>
/// One row of SkillData.
/// </summary>
public class SkillElement
{
	public int skill_no;
	public int consume_jobexp;
	public int consume_skill_point;
	public int listSkillCost;
	public int skill_type;
	public string mot_anim_name;
	public float spellcasting_time;
	public float adjustment_length;
	public int adjustment_type;
	public int coordinate_selecting;
	public int adjustment_target;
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
}
