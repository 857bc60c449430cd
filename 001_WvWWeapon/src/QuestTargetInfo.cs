/// <summary>
/// A monster or item that a quest asks for, and how many. The finish-item screen adds the slot it
/// fills and the held items that can fill it (QuestTargetInfo.FinishItemSlot.cs).
/// </summary>
public partial class QuestTargetInfo
{
	public int id;
	public int num;
}
