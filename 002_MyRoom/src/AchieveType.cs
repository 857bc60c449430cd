/// <summary>
/// What an achievement counts (AchievementElement.kind). The achievement screen shows the runner
/// start as 0/1 or 1/1 and every other kind as its count against value[0].
/// </summary>
public enum AchieveType
{
	eNone = 0,
	eRunnerStart = 1,
	eNormalQuestClear = 2,
}
