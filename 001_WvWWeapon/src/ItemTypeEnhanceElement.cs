/// <summary>
/// One row of ItemTypeEnhanceData.
/// </summary>
public class ItemTypeEnhanceElement
{
	public int id;
	public int type;
	public TypeEnhanceCostItemInfo cost_item1;
	public TypeEnhanceCostItemInfo cost_item2;
	public TypeEnhanceCostItemInfo cost_item3;
}
