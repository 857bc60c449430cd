/// <summary>
/// An item by unique id, number and amount, as requests send it.
/// </summary>
public struct MinimumItemInfo
{
	public long item_uid;
	public int item_no;
	public int item_amount;
}
