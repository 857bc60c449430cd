/// <summary>
/// One reward item of a quest.
/// </summary>
public class QuestRewardItemInfo
{
}
