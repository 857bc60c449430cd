/// <summary>
/// One avatar outfit set of ItemAvatarSetsData: the item in each slot of the set (0 for an empty
/// slot), its number and its name.
/// </summary>
public class ItemAvatarSetsElement
{
	/// <summary>Slots in a set.</summary>
	public const int ITEM_NO_MAX = 10;

	public int[] itemNo = new int[ITEM_NO_MAX];
	/// <summary>The set's number in the table, which also orders the sets.</summary>
	public int index;
	public string setName;
}
