/// <summary>
/// One row of GuildRoomFarmPlacementData.
/// </summary>
public class GuildRoomFarmPlacementElement
{
	public int id;
	public int facility_id;
	/// <summary>Farm kind (1 field, 2 fish, 3 tree, 4 mine).</summary>
	public int kind;
	public int frame_index;
	public int npc_id;
}
