using System.Collections.Generic;

/// <summary>
/// A quest target on the finish-item screen: the slot it fills, whether it needs no item, and the
/// held items that can fill it.
/// </summary>
public partial class QuestTargetInfo
{
	public int TargetIndex;
	public bool isClear;
	public List<QuestUtilInfo.FinishItemMultiSlotInfo> ItemList = new List<QuestUtilInfo.FinishItemMultiSlotInfo>();
}
