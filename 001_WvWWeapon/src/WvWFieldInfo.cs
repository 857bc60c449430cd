/// <summary>
/// A WvW field and its state.
/// </summary>
public struct WvWFieldInfo
{
	public int field_no;
	public int field_pc_num;
	public int force_num;
	public int[] force_no;
	public int[] force_pc_num;
}
