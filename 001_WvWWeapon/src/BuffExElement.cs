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
		/// <summary>Adds effect_value percent to the cast speed of the boosted skill.</summary>
		SP4,
	}

	public int id;
	/// <summary>A BuffExEffectType value.</summary>
	public byte effect_type;
	public int effect_value;
	/// <summary>Seconds.</summary>
	public int effect_time;

	/// <summary>
	/// The effect as the skill description lists it: its type and value.
	/// </summary>
	public string GetStringEffect()
	{
		return ((BuffExEffectType)effect_type).ToString() + effect_value;
	}
}
