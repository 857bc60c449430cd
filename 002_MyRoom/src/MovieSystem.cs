/// <summary>
/// What can start an app movie (the phenomenon of a movie in the master data) and the kinds of
/// condition its expressions test.
/// </summary>
public static class MovieSystem
{
	public enum Phenomenon
	{
		None,
		Achievement,
		NpcTalk,
		LevelUp,
		MapIn,
		QuestTransfer,
		BagFull,
	}

	public enum Expression
	{
		None,
		Number,
		Level,
		Feature,
		NumberList,
		IndexList,
		DoneQuest,
		AchievementClear,
	}
}
