/// <summary>
/// Results of the quest clear check command.
/// </summary>
public enum QuestCode
{
	/// <summary>The quest has been cleared.</summary>
	CLEAR_QUEST = 16,
}
