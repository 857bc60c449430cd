/// <summary>
/// One row of GuildGuardianData.
/// </summary>
public class GuildGuardianElement
{
	public int mob_no;
	public DeliverItem[] items = new DeliverItem[0];

	/// <summary>
	/// An item the guardian takes and how many.
	/// </summary>
	public class DeliverItem
	{
		public int no;
		public int amount;
	}
	public string name;
	public int id;
}
