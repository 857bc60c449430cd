/// <summary>
/// An amount taken from one item stack.
/// </summary>
public struct AmountStackInfo
{
	public long item_uid;
	public int item_amount;
}
