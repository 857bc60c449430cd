/// <summary>
/// Kind of a guild level-up condition; sent as one byte.
/// </summary>
public enum GuildLevelUpCondType
{
	MEMBER = 0,
	SKILL_LEARN = 1,
	AchieveCond = 2,
}
