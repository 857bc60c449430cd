/// <summary>
/// One row of ItemAstraStockExpData.
/// </summary>
public class ItemAstraStockExpElement
{
	public int id;
	public int exp_max;
}
