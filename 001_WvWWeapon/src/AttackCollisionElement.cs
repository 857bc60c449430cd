/// <summary>
/// One row of AttackCollisionData.
/// </summary>
public class AttackCollisionElement
{
	public int display_effect_id;
	public int dispEffectElement;
	public int hitEffectElement;
	public float shape_radius;
	public int damage_effect_id;
	public float display_effect_start_time;
	public float display_effect_exist_time;
	public int display_sound_id;
	public int occur_type;
	public float shape_length;
	public float judgement_start_time;
	public float judgement_exist_time;
	public float display_sound_start_time;
	public int dead_end_effect;
	public int hit_target;
	public int damage_special_type;
	public int shape_type;
	public float shape_center_angle;
}
