/// <summary>
/// One row of ItemTypeEnhanceData.
/// </summary>
public class ItemTypeEnhanceElement
{
	public int id;
	public int type;
	public int cost_item1;
	public int cost_item2;
	public int cost_item3;
}
