/// <summary>
/// The condition that unlocks a guild style: another style (style_no) raised to style_lv. A
/// style_no of 0 means no condition.
/// </summary>
public struct StyleUnlockInfo
{
	public int style_no;
	public int style_lv;
}
