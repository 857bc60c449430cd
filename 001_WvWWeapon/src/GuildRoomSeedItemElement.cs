/// <summary>
/// One row of GuildRoomSeedItemData.
/// </summary>
public class GuildRoomSeedItemElement
{
	public int grow_text_id;
	public string name;
}
