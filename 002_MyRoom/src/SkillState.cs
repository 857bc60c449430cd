/// <summary>
/// Stage of a skill in use, from ready through cast to the delay after it.
/// </summary>
public enum SkillState
{
	SkillReady,
	AutoApproach,
	Casting,
	Appears,
	DelayAfterCast,
	SkillForbid,
}
