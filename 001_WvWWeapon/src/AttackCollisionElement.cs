/// <summary>
/// One row of AttackCollisionData: one hit area of a skill, its shape, its timing, and the effect
/// and sound shown with it.
/// </summary>
public class AttackCollisionElement
{
	/// <summary>shape_type values.</summary>
	public const int SHAPE_TYPE_SPHERE = 1;
	public const int SHAPE_TYPE_BOX = 2;
	public const int SHAPE_TYPE_CYLINDER = 3;
	public const int SHAPE_TYPE_SPHERE_OR_FAN = 4;

	public int hit_area_no;
	public string display_effect_id;
	/// <summary>The effect of display_effect_id, looked up on first use.</summary>
	public EffectElement dispEffectElement;
	/// <summary>The effect of damage_effect_id, looked up on first use.</summary>
	public EffectElement hitEffectElement;
	public float shape_radius;
	public string damage_effect_id;
	public float display_effect_start_time;
	public float display_effect_exist_time;
	public string display_sound_id;
	public int occur_type;
	public float shape_length;
	public float judgement_start_time;
	public float judgement_exist_time;
	public float display_sound_start_time;
	public bool dead_end_effect;
	public int hit_target;
	public int damage_special_type;
	public int shape_type;
	public float shape_center_angle;
	public float angle_x;
	public float angle_y;
	public float angle_z;

	/// <summary>The area's own rotation in Euler angles.</summary>
	public UnityEngine.Vector3 getAngle()
	{
		return new UnityEngine.Vector3(angle_x, angle_y, angle_z);
	}
}
