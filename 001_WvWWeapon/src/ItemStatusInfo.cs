/// <summary>
/// A status raise on an item.
/// </summary>
public struct ItemStatusInfo
{
	public long item_uid;
	public int statusup_no;
	public short amount;
}
