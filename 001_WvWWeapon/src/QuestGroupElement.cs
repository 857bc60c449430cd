/// <summary>
/// One row of QuestGroupData.
/// </summary>
public class QuestGroupElement
{
	public int questID;
	/// <summary>The group of quests of which only one may be taken; 0: none.</summary>
	public int group_no;
	public bool isWorldQuest;
	public bool isWorldBossQuest;
	public bool isGuerrillaRaidQuest;
	public bool isItemUseQuest;
}
