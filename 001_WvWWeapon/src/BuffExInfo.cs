/// <summary>
/// One extended buff: its id, times and the items behind it.
/// </summary>
public struct BuffExInfo
{
	public int id;
	public int time_end;
	public int time_use;
	public int item_no;
	public int time_abs_end;
	public int time_abs_use;
	public int target_item_no;
	/// <summary>Only the equipment buff list names a target item.</summary>
	public long? target_item_uid;
}
