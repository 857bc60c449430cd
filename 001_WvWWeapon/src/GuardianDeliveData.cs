/// <summary>
/// A delivery the guild has asked for: which guardian, which item and how many.
/// </summary>
public struct GuardianDeliveData
{
	public int guardian;
	public int item_no;
	public int amout;
}
