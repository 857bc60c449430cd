/// <summary>
/// Condition that shows or hides an NPC (hideCondition/showCondition in the NPC master data).
/// </summary>
public enum NPCConditionType
{
	NONE,
	GAME_START,
	QUEST_UNLOCK,
	QUEST_PROGRESS,
	QUEST_CLEAR,
	ACCEPT,
	CLEAR,
	ACHIEVEMENT,
	ACHIEVEMENT_PROGRESS,
	ACHIEVEMENT_UNLOCK,
}
