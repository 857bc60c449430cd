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
	public int hit_group_no;
	public float stiffen_time;
	public int skill_motion_by_weapon;
	public int derivation_skill_id;
}
