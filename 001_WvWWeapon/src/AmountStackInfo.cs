/// <summary>
/// An amount taken from one item stack.
/// </summary>
public struct AmountStackInfo
{
	public long item_uid;
	public int item_amount;

	public AmountStackInfo(long item_uid, int item_amount)
	{
		this.item_uid = item_uid;
		this.item_amount = item_amount;
	}
}
