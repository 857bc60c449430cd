/// <summary>
/// One row of BuffExData.
/// </summary>
public class BuffExElement
{
	/// <summary>
	/// What an extra buff changes.
	/// </summary>
	public enum BuffExEffectType
	{
		SP = 0,
		CURRENT_SPD,
		NOCOSTCHANGE,
		NOTWAITCHANGE,
		SABOTAGECHANGE,
		SkillCoolTimeReduce,
	}

	public int id;
	public int effect_value;
	public float effect_time;
}
