/// <summary>
/// One row of ItemLevelData.
/// </summary>
public class ItemLevelElement
{
	public int id;
	public int exp;
	public int needExp;
}
