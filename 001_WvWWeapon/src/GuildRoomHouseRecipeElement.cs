/// <summary>
/// One row of GuildRoomHouseRecipeData.
/// </summary>
public class GuildRoomHouseRecipeElement
{
	public int id;
	/// <summary>The furniture item made.</summary>
	public int create_item;
	public string jpName;
	public int category;
	/// <summary>Minutes the making takes.</summary>
	public int create_time;
	/// <summary>Housing level the recipe opens at.</summary>
	public int level;
	/// <summary>Guild points the making uses.</summary>
	public int guild_point;
}
