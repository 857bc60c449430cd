/// <summary>
/// The resources of a human (player character) loaded beside its own avatar and skills: the
/// additional links, each the effect ids that a part of play shows on the player, which
/// EffectManager.LoadEffectsByAddtionalLink loads ahead of time.
/// </summary>
public static class HumanResourceLoader
{
	/// <summary>
	/// The skill boost's burst: the skill burst light (EffectManager's skill burst effect id).
	/// </summary>
	public static readonly string[] SkillBurstAdditional = { "?#?#gjjiabg" };
}
