/// <summary>
/// One row of SkillMotionData.
/// </summary>
public class SkillMotionElement
{
	public int spellcasting_sound_id;
	public int invoke_motion;
	public int adjustment_motion;
	public int spellcasting_motion;
	public int invoke_sound_id;
	public int adjustment_effect_id;
	public float adjustment_effect_display_time;
	public float adjustment_effect_start_time;
	public int spellcasting_effect_id;
	public float spellcasting_effect_display_time;
	public float spellcasting_effect_start_time;
	public int invoke_effect_id;
	public float invoke_effect_display_time;
	public float invoke_effect_start_time;
	public float spellcasting_sound_start_time;
	public float invoke_sound_start_time;
	public float cool_time;
}
