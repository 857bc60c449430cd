/// <summary>
/// One row of QuestGroupData.
/// </summary>
public class QuestGroupElement
{
	public int questID;
	public bool isWorldQuest;
	public bool isWorldBossQuest;
	public bool isGuerrillaRaidQuest;
	public bool isItemUseQuest;
}
