/// <summary>
/// One row of MyRoomLevelUpTableData.
/// </summary>
public class MyRoomLevelUpTableElement
{
	public int id;
	public int level;
	/// <summary>How many friends may be let in at this level.</summary>
	public int friend_count;
}
