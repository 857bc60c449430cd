/// <summary>
/// One row of GuildRoomFarmPlacementData.
/// </summary>
public class GuildRoomFarmPlacementElement
{
	public int id;
}
