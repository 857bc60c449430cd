/// <summary>
/// One row of ChallengeDungeonFloorData: one floor of one challenge dungeon.
/// </summary>
public class ChallengeDungeonFloorElement
{
	/// <summary>
	/// An exit of the floor: the floor it leads to and the seconds after which it opens.
	/// </summary>
	public class DestFloor
	{
		public int floor_id;
		public int enable_sec;
	}

	public int dungeon_id;
	public int floor_id;
	public int level;
	public int field_no;
	public int limit_time;
	public DestFloor[] dest_floors;
}
