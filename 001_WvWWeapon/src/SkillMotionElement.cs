/// <summary>
/// One row of SkillMotionData: the motions, effects and sounds of a skill's casting, invoking and
/// adjusting.
/// </summary>
public class SkillMotionElement
{
	public int skill_no;
	public MotionElement spellcasting_motion;
	public MotionElement invoke_motion;
	public MotionElement adjustment_motion;
	public string spellcasting_sound_id;
	public string invoke_sound_id;
	public string adjustment_effect_id;
	public float adjustment_effect_display_time;
	public float adjustment_effect_start_time;
	public string spellcasting_effect_id;
	public float spellcasting_effect_display_time;
	public float spellcasting_effect_start_time;
	public string invoke_effect_id;
	public float invoke_effect_display_time;
	public float invoke_effect_start_time;
	public float spellcasting_sound_start_time;
	public float invoke_sound_start_time;
	public float cool_time;
}
