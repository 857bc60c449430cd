/// <summary>
/// One cost item of a type enhancement: the item number and how many are needed (0 or less: slot unused).
/// </summary>
public struct TypeEnhanceCostItemInfo
{
	public int id;

	public int num;
}
