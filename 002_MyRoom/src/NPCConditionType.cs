/// <summary>
/// Condition that shows or hides an NPC (hideCondition/showCondition in the NPC master data).
/// </summary>
public enum NPCConditionType
{
	NONE,
	ACCEPT,
	CLEAR,
	ACHIEVEMENT,
	ACHIEVEMENT_PROGRESS,
}
