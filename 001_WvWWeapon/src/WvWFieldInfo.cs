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

	/// <summary>Players of the force (force_no) on the field; 0 when the force is not listed.</summary>
	public int GetForcePcNum(int force)
	{
		int index = force_no == null ? -1 : System.Array.IndexOf(force_no, force);
		return (index < 0 || force_pc_num == null || index >= force_pc_num.Length) ? 0 : force_pc_num[index];
	}
}
