/// <summary>
/// What a shortcut slot holds; stored as a byte in shortcut data (skill is 1).
/// </summary>
public enum ShortcutKind
{
	Non,
	Skill,
	Item,
	Emotion,
	Attack,
	Jump,
	Step,
	SkillBoost,
}
