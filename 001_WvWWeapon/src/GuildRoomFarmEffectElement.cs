/// <summary>
/// One row of GuildRoomFarmEffectData.
/// </summary>
public class GuildRoomFarmEffectElement
{
	public int id;
}
