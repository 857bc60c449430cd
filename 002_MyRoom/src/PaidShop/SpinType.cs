namespace PaidShop
{
	/// <summary>
	/// How a lottery spin is paid: Free (free lottery), Beads (coins), Real (tickets) or Game
	/// (an in-game lottery paid with a time-limited resource).
	/// </summary>
	public enum SpinType
	{
		Free,
		Beads,
		Real,
		Game,
	}
}
