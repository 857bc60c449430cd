/// <summary>
/// One row of ChallengeDungeonFloorData.
/// </summary>
public class ChallengeDungeonFloorElement
{
	public int floor_id;
}
