/// <summary>
/// One row of GuildRoomHouseRecipeData.
/// </summary>
public class GuildRoomHouseRecipeElement
{
	public int create_furniture_id;
	public string jpName;
}
