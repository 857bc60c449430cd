/// <summary>
/// One row of QuestTransportRequestEquipData.
/// </summary>
public class QuestTransportRequestEquipElement
{
	public int id;
}
