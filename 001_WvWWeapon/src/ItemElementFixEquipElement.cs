/// <summary>
/// One row of ItemElementFixEquipData.
/// </summary>
public class ItemElementFixEquipElement
{
	public int id;
}
